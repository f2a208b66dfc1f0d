/*
 * On click, hides the option, confirm, menu and stage UI, marks the game as quitting and starts
 * the next-stage animation. The button's collider is disabled for half a second, so repeated
 * clicks are ignored.
 */
using UnityEngine;

public class YesQuitController : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnClick()
	{
		collider.enabled = false;
		GameObjectHelper.Instance.gameState = GameState.NONE;
		if(!GameObjectHelper.Instance.sound.mute)  GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.Etc);
		GameObjectHelper.Instance.ShowConfirmBox(false);
		GameObjectHelper.Instance.ShowOption(false);
		GameObjectHelper.Instance.ShowOptionBox(false);
		GameObjectHelper.Instance.ShowMenuButton(false);
		GameObjectHelper.Instance.showStageLabel(false);
        GameObjectHelper.Instance.isQuitting = true;
		GameObjectHelper.Instance.NextStageAnimation();
	    Invoke("enable", 0.5f);
	}

	void enable()
	{
		collider.enabled = true;
	}
}
