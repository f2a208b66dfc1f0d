/*
 * Requests a bottom-centred banner at startup and sets each piece panel's bottom anchor to the
 * base height minus the ad height. It recomputes this whenever the ad manager raises its
 * banner-update event.
 */
using UnityEngine;

public class GADBannerController : MonoBehaviour {

	//caching
	public Transform myTransform;

	public GADBannerSize bannerSize;
	// Use this for initialization
	void Start () 
	{
		myTransform = transform;

		JaldaRix_AdManager.OnUpdateAdBanner += UpdateAdHeight;

		JaldaRix_AdManager.StaticRequestBanner(bannerSize,TextAnchor.LowerCenter ,new Vector2(GameObjectHelper.BASE_WIDTH,GameObjectHelper.BASE_HEIGHT));

		UpdateAdHeight ();
	}
	
	void OnDestroy ()
	{
		// Unsubscribing stops the static event from calling into a destroyed component.
		JaldaRix_AdManager.OnUpdateAdBanner -= UpdateAdHeight;
	}

	// Update is called once per frame
	void Update () {
	
	}

    public void RemoveAdBannerHeight()
    {

		for(int i=0;i<GameObjectHelper.Instance.PiecePanels.Count;i++)
			{
              GameObjectHelper.Instance.PiecePanels[i].bottomAnchor.absolute = 42;
			}
		
		GameObjectHelper.BASE_HEIGHT = 450;
    }

   public void UpdateAdHeight()
   {
		Debug.LogWarning("!!!!!!!!!!!!!!!!!!!!!!!!!!!!    " + GameObjectHelper.BASE_HEIGHT);
        
		for(int i=0;i<GameObjectHelper.Instance.PiecePanels.Count;i++)
		{
		// Example: a base height of 450 and an ad height of 50 give every panel an anchor of 400.
		GameObjectHelper.Instance.PiecePanels[i].bottomAnchor.absolute = (int)(GameObjectHelper.BASE_HEIGHT - GameObjectHelper.AD_HEIGHT);
		}
   }
}
