// Stand-in for the AdBuddiz interstitial ad plug-in: after CacheAds an ad is always ready;
// showing one prints it and reports it shown, then hidden a frame later.
using System;
using UnityEngine;

public static class AdBuddizBinding
{
	public enum ABLogLevel
	{
		Info,
		Error,
		Silent
	}

	static bool cached;

	static AdBuddizBinding()
	{
		Engine.Resetting += Reset;
	}

	static void Reset()
	{
		cached = false;
	}

	/// <summary>
	/// The log level and the publisher keys are ignored in this stub, while the AdBuddiz plug-in
	/// passes them on to its SDK.
	/// </summary>
	public static void SetLogLevel(ABLogLevel level)
	{
	}

	public static void SetAndroidPublisherKey(string key)
	{
	}

	public static void SetIOSPublisherKey(string key)
	{
	}

	public static void CacheAds()
	{
		cached = true;
		PluginFrames.Later(AdBuddizManager.RaiseCached);
	}

	public static bool IsReadyToShowAd()
	{
		return cached;
	}

	public static void ShowAd()
	{
		if (!cached)
		{
			Debug.Log("ad: AdBuddiz no ad ready");
			PluginFrames.Later(AdBuddizManager.RaiseFailed);
			return;
		}
		Debug.Log("ad: AdBuddiz interstitial");
		PluginFrames.Later(delegate
		{
			PluginFrames.Later(AdBuddizManager.RaiseHidden);
			AdBuddizManager.RaiseShown();
		});
	}
}

public static class AdBuddizManager
{
	public static event Action<string> didFailToShowAd;
	public static event Action didCacheAd;
	public static event Action didShowAd;
	public static event Action didClick;
	public static event Action didHideAd;

	static AdBuddizManager()
	{
		Engine.Resetting += Reset;
	}

	static void Reset()
	{
		didFailToShowAd = null;
		didCacheAd = null;
		didShowAd = null;
		didClick = null;
		didHideAd = null;
	}

	internal static void RaiseFailed()
	{
		if (didFailToShowAd != null)
			didFailToShowAd("no ad cached");
	}

	internal static void RaiseCached()
	{
		if (didCacheAd != null)
			didCacheAd();
	}

	internal static void RaiseShown()
	{
		if (didShowAd != null)
			didShowAd();
	}

	internal static void RaiseHidden()
	{
		if (didHideAd != null)
			didHideAd();
	}
}
