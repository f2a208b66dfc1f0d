/*
 * Opens the sale popup when clicked outside the title and CB states. It records which ad location
 * opened the popup and logs a shown event.
 */
using UnityEngine;

public class SaleIconClick : MonoBehaviour {
	
	public AdLocation adLocation;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	void OnClick ()
	{
		if (GameObjectHelper.Instance.gameState == GameState.TITLE ||
		    GameObjectHelper.Instance.gameState == GameState.CB)
			return;
		
		GameObjectHelper.Instance.SaleSource = adLocation;
		
		GA.API.Design.NewEvent("Sale:Shown:StarterPack:" + GameObjectHelper.Instance.SaleSource, 1);
		
		collider.enabled = false;
		
		if (!GameObjectHelper.Instance.sound.mute)
			GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.StoreSound);
		
		GameObjectHelper.Instance.ShowSalePop(true);
		// The name-matched coll brings the collider back after half a second, so repeated clicks
		// are ignored until then.
		Invoke("coll", 0.5f);
	}
	
	private void coll()
	{
		collider.enabled = true;
	}
}
