/*
 * Opens the options screen from the menu button during play and hides the board and menu button.
 * The button's collider stays off for one second so repeated taps are ignored.
 */
using UnityEngine;

public class MenuButtonController : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	void OnClick(){
		if(GameObjectHelper.Instance.gameState == GameState.IN_GAME){
			collider.enabled = false;
			if(!GameObjectHelper.Instance.sound.mute){GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.Etc);}
			GameObjectHelper.Instance.ShowBoard(false);
			GameObjectHelper.Instance.ShowMenuButton(false);
			GameObjectHelper.Instance.ShowOption(true);
			GameObjectHelper.Instance.ShowOptionBox(true);
			Invoke("coll",1);
		}
	}
	void coll(){
		collider.enabled = true;
	}
}
