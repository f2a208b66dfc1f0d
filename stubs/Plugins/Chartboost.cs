// Stand-in for the Chartboost interstitial ad plug-in: caching takes a frame; showing a cached
// interstitial prints it and reports it displayed, then dismissed and closed a frame later.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ChartboostSDK
{
	public class CBLocation
	{
		public static readonly CBLocation Default = new CBLocation("Default");

		readonly string name;

		CBLocation(string name)
		{
			this.name = name;
		}

		public override string ToString()
		{
			return name;
		}
	}

	public enum CBImpressionError
	{
		Internal,
		NoAdFound,
		NetworkFailure
	}

	public static class Chartboost
	{
		public static event Action<CBLocation> didDisplayInterstitial;
		/// <summary>
		/// Nothing here raises didClickInterstitial, and caching always succeeds, whereas the
		/// Chartboost plug-in reports taps and can fail to load an ad.
		/// </summary>
		public static event Action<CBLocation> didClickInterstitial;
		public static event Action<CBLocation> didDismissInterstitial;
		public static event Action<CBLocation> didCloseInterstitial;
		public static event Func<CBLocation, bool> shouldDisplayInterstitial;

		static readonly List<CBLocation> cached = new List<CBLocation>();

		static Chartboost()
		{
			Engine.Resetting += Reset;
		}

		static void Reset()
		{
			didDisplayInterstitial = null;
			didClickInterstitial = null;
			didDismissInterstitial = null;
			didCloseInterstitial = null;
			shouldDisplayInterstitial = null;
			cached.Clear();
		}

		public static bool hasInterstitial(CBLocation location)
		{
			return cached.Contains(location);
		}

		public static void cacheInterstitial(CBLocation location)
		{
			PluginFrames.Later(delegate
			{
				if (!cached.Contains(location))
					cached.Add(location);
			});
		}

		public static void showInterstitial(CBLocation location)
		{
			if (!cached.Contains(location))
				return;
			if (shouldDisplayInterstitial != null && !shouldDisplayInterstitial(location))
				return;
			Debug.Log("ad: Chartboost interstitial");
			cached.Remove(location);
			PluginFrames.Later(delegate
			{
				PluginFrames.Later(delegate
				{
					Raise(didDismissInterstitial, location);
					Raise(didCloseInterstitial, location);
				});
				Raise(didDisplayInterstitial, location);
			});
		}

		static void Raise(Action<CBLocation> e, CBLocation location)
		{
			if (e != null)
				e(location);
		}
	}
}
