// Stand-in for the AdMob part of the Android native plug-in: interstitials load a frame after
// they are asked for; showing one prints it and reports it opened, then closed a frame later.
// Banners load a frame after they are created and are sized for a 1080x1920 phone.
using System;
using UnityEngine;

public class AndroidAdMobController : SA_Singleton<AndroidAdMobController>
{
	bool interstitialLoaded;

	public void Init(string bannerUnitId)
	{
	}

	public void SetInterstisialsUnitID(string unitId)
	{
	}

	public void AddKeyword(string keyword)
	{
	}

	public void TagForChildDirectedTreatment(bool childDirected)
	{
	}

	public void LoadInterstitialAd()
	{
		PluginFrames.Later(delegate
		{
			if (this == null)
				return;
			interstitialLoaded = true;
			dispatch("on_interstitial_ad_loaded");
		});
	}

	public void ShowInterstitialAd()
	{
		if (!interstitialLoaded)
		{
			Debug.Log("ad: AdMob interstitial not loaded");
			return;
		}
		interstitialLoaded = false;
		Debug.Log("ad: AdMob interstitial");
		PluginFrames.Later(delegate
		{
			if (this == null)
				return;
			DispatchLater("on_interstitial_ad_closed", null);
			dispatch("on_interstitial_ad_opened");
		});
	}

	public AndroidAdMobBanner CreateAdBanner(TextAnchor anchor, GADBannerSize size)
	{
		return new AndroidAdMobBanner(anchor, size);
	}
}

public class AndroidAdMobBanner
{
	// Pixels per dp on a 1080x1920 phone.
	const int Density = 3;

	public int height;
	public event Action<AndroidAdMobBanner> OnLoadedAction;

	bool hidden;

	internal AndroidAdMobBanner(TextAnchor anchor, GADBannerSize size)
	{
		height = HeightDp(size) * Density;
		PluginFrames.Later(delegate
		{
			if (hidden)
				return;
			Debug.Log("ad: AdMob banner " + size + " at " + anchor);
			if (OnLoadedAction != null)
				OnLoadedAction(this);
		});
	}

	static int HeightDp(GADBannerSize size)
	{
		switch (size)
		{
		case GADBannerSize.FULL_BANNER:
			return 60;
		case GADBannerSize.LEADERBOARD:
			return 90;
		case GADBannerSize.MEDIUM_RECTANGLE:
			return 250;
		default:
			return 50;
		}
	}

	public void Hide()
	{
		hidden = true;
		Debug.Log("ad: AdMob banner hidden");
	}
}
