/*
 * Toggles music and plays the click sound without checking mute.
 */
using UnityEngine;

public class MusicButtonController : MonoBehaviour {
	void OnClick(){
		GameObjectHelper.Instance.ToggleMusic();
		GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.Etc);
	}
}
