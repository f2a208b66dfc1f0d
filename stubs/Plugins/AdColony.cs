// Stand-in for the AdColony video ad plug-in: the zones set up in its settings always have a
// video; showing one prints it, reports it started and, a frame later, the reward granted.
using System;
using UnityEngine;

public static class ADCAdManager
{
	// The plug-in's own settings: the zones configured for this app.
	static readonly string[] zoneKeys = { "Zone Incentive" };

	static Action videoStarted;
	static Action<bool, string> availabilityChanged;
	static Action<bool, string, int> v4vcResult;

	static ADCAdManager()
	{
		Engine.Resetting += Reset;
	}

	static void Reset()
	{
		videoStarted = null;
		availabilityChanged = null;
		v4vcResult = null;
	}

	public static void AddOnVideoStartedMethod(Action method)
	{
		videoStarted += method;
	}

	public static void AddOnAdAvailabilityChangeMethod(Action<bool, string> method)
	{
		availabilityChanged += method;
		PluginFrames.Later(delegate { method(true, GetZoneIdByKey("Zone Incentive")); });
	}

	public static void AddOnV4VCResultMethod(Action<bool, string, int> method)
	{
		v4vcResult += method;
	}

	public static void RemoveOnVideoStartedMethod(Action method)
	{
		videoStarted -= method;
	}

	public static void RemoveOnAdAvailabilityChangeMethod(Action<bool, string> method)
	{
		availabilityChanged -= method;
	}

	public static void RemoveOnV4VCResultMethod(Action<bool, string, int> method)
	{
		v4vcResult -= method;
	}

	public static bool IsVideoAvailableByZoneKey(string key)
	{
		return Array.IndexOf(zoneKeys, key) >= 0;
	}

	public static string GetZoneIdByKey(string key)
	{
		return "vz" + key.Replace(" ", "");
	}

	public static void ShowVideoAdByZoneKey(string key, bool prePopup, bool postPopup)
	{
		if (!IsVideoAvailableByZoneKey(key))
		{
			Debug.Log("ad: AdColony zone not configured: " + key);
			return;
		}
		Debug.Log("ad: AdColony video");
		PluginFrames.Later(delegate
		{
			PluginFrames.Later(delegate
			{
				if (v4vcResult != null)
					v4vcResult(true, "coins", 1);
			});
			if (videoStarted != null)
				videoStarted();
		});
	}
}
