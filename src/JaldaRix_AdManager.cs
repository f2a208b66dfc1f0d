using UnityEngine;

/// <summary>
/// Requests the AdMob banner and reports its height, in base units, once it is shown.
/// </summary>
public static class JaldaRix_AdManager
{
	public static event System.Action OnUpdateAdBanner;

	static Vector2 baseResolution;
	static AndroidAdMobBanner banner;

	/// <summary>
	/// No banner is requested once ads are removed.
	/// </summary>
	public static void StaticRequestBanner(GADBannerSize size, TextAnchor anchor, Vector2 resolution)
	{
		if (GameData.Instance.data.showAdvertisement == 0)
			return;
		baseResolution = resolution;
		banner = AndroidAdMobController.instance.CreateAdBanner(anchor, size);
		banner.OnLoadedAction += OnBannerLoaded;
	}

	/// <summary>
	/// Takes the requested banner off the screen once ads are removed.
	/// </summary>
	public static void HideBanner()
	{
		if (banner == null)
			return;
		banner.Hide();
		banner = null;
	}

	static void OnBannerLoaded(AndroidAdMobBanner banner)
	{
		// Pixels on screen to base units: a 150 pixel banner on a 1920 pixel screen is 156.25 of 2000.
		GameObjectHelper.AD_HEIGHT = banner.height * baseResolution.y / Screen.height;
		if (OnUpdateAdBanner != null)
			OnUpdateAdBanner();
	}
}
