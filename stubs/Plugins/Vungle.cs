// Stand-in for the Vungle video ad plug-in: once initialised a video is always cached; showing
// one prints it and reports it started, watched to the end and the next one cached, a frame apart.
using System;
using UnityEngine;

public static class Vungle
{
	public static event Action onAdStartedEvent;
	public static event Action onCachedAdAvailableEvent;
	public static event Action<double, double> onAdViewedEvent;

	static bool initialised;

	static Vungle()
	{
		Engine.Resetting += Reset;
	}

	static void Reset()
	{
		onAdStartedEvent = null;
		onCachedAdAvailableEvent = null;
		onAdViewedEvent = null;
		initialised = false;
	}

	public static void init(string appId, string iosId)
	{
		initialised = true;
		PluginFrames.Later(Cached);
	}

	public static bool isAdvertAvailable()
	{
		return initialised;
	}

	public static void setSoundEnabled(bool enabled)
	{
		// The stand-in plays no sound.
	}

	public static void displayAdvert(bool showClose)
	{
		Play("ad: Vungle video");
	}

	public static void displayIncentivizedAdvert(bool showClose, string user)
	{
		Play("ad: Vungle rewarded video");
	}

	static void Play(string line)
	{
		if (!initialised)
		{
			Debug.Log("ad: Vungle not initialised");
			return;
		}
		Debug.Log(line);
		// Each step queues the next before raising its event, so a failing handler stops nothing.
		PluginFrames.Later(delegate
		{
			PluginFrames.Later(delegate
			{
				PluginFrames.Later(Cached);
				if (onAdViewedEvent != null)
					onAdViewedEvent(30, 30);
			});
			if (onAdStartedEvent != null)
				onAdStartedEvent();
		});
	}

	static void Cached()
	{
		if (onCachedAdAvailableEvent != null)
			onCachedAdAvailableEvent();
	}
}
