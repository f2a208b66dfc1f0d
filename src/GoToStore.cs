/*
 * Opens the store on click unless the state is TITLE, POWERUP or CB, and refreshes the item text
 * first.
 */
using UnityEngine;

public class GoToStore : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}

    private void OnClick()
    {
        if (GameObjectHelper.Instance.gameState == GameState.TITLE || GameObjectHelper.Instance.gameState == GameState.POWERUP || GameObjectHelper.Instance.gameState == GameState.CB)
        {
            return;
        }
        if (!GameObjectHelper.Instance.sound.mute)
        {
            GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.StoreSound);
        } 
        // The collider stays off for one second until coll turns it back on, so repeated clicks in
        // that second are ignored.
        this.collider.enabled = false;

        GameObjectHelper.Instance.UpdateItemText();
        GameObjectHelper.Instance.ShowStore(true);
        Invoke("coll", 1f);
    }

    private void coll()
    {
        this.collider.enabled = true;
    }
}
