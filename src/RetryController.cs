/*
 * Handles a retry click outside the title state: it hides the option and menu UI, flags a retry
 * and starts the stage transition animation.
 */
using UnityEngine;

public class RetryController : MonoBehaviour {
	
	private void OnClick()
	{
		if (GameObjectHelper.Instance.gameState == GameState.TITLE)
			return;
		
		collider.enabled = false;
		GameObjectHelper.Instance.gameState = GameState.NONE;
		
		if (!GameObjectHelper.Instance.sound.mute)
			GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.Etc);
		
		GameObjectHelper.Instance.ShowOption(false);
		GameObjectHelper.Instance.ShowOptionBox(false);
		GameObjectHelper.Instance.ShowMenuButton(false);
		GameObjectHelper.Instance.showStageLabel(false);
		
		GameObjectHelper.Instance.isRetrying = true;
		GameObjectHelper.Instance.NextStageAnimation();
		
		// The string must match the method name enable; until the collider comes back after half a
		// second, repeat clicks are ignored.
		Invoke("enable", .5f);
	}
	
	private void enable()
	{
		collider.enabled = true;
	}
}
