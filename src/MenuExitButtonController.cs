/*
 * Closes the options screen and restores the board and menu button unless a confirmation is
 * showing. The collider stays off for one second so repeated taps are ignored.
 */
using UnityEngine;

public class MenuExitButtonController : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	void OnClick(){
		if(GameObjectHelper.Instance.gameState == GameState.CONFIRM_OPTION){
			return;
		}
		collider.enabled = false;
		if(!GameObjectHelper.Instance.sound.mute){GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.Etc);}
		GameObjectHelper.Instance.ShowBoard(true);
		GameObjectHelper.Instance.ShowMenuButton(true);
		GameObjectHelper.Instance.ShowOption(false);
		GameObjectHelper.Instance.ShowOptionBox(false);
		Invoke("coll",1);
	}
	void coll(){
		collider.enabled = true;
	}
}
