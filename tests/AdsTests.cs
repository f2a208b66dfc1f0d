/*
 * Runs whole game sessions to check the ads and the rating prompt: each test builds a Session,
 * drives it with scripted commands such as waits and clicks, and asserts on its printed output and
 * on AdsController, GameData and PlayerPrefs state. Tests set the ad controller's counters and
 * timers directly to open or shut the gate before they finish a stage or call AdCheck, so those
 * assignments must come first. SendAnswer imitates the native rating dialog by sending its
 * callback message, and returns only the output printed after that message.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>Interstitials after wins, the banner and the rating prompt.</summary>
public class AdsTests
{
	[Fact]
	public void AnInterstitialFollowsAWinOnceTheGateOpens()
	{
		using (Session s = new Session().ToSets().Enter(1))
		{
			AdsController ads = AdsController.Instance;
			// Each counter sits one short of its limit, and the test expects the win from Solve to
			// reach it; the Chartboost timer is put at its cooldown so that network is ready.
			ads.GlobalAdUnitCounter = ads.GlobalAdUnitLimit - 1;
			ads.GlobalMinStageCounter = ads.GlobalMinStageLimit - 1;
			ads.CBTimer = ads.CBTime;
			// The short wait lets the ad follow the win, and the two outputs are joined so the
			// asserts see the whole sequence.
			string printed = s.Solve() + s.Run("wait 0.2");
			Assert.Contains("GA: Ads:Success:ChartBoost:Auto 1", printed);
			Assert.Contains("ad: Chartboost interstitial", printed);
			Assert.Contains("[state CB]", printed);
			Assert.Equal(0, ads.GlobalAdUnitCounter);
			Assert.True(ads.CBTimer < 1);
			s.Run("wait 1");
			Assert.Equal(GameState.SCOREBOARD, s.Helper.gameState);
		}
	}

	[Fact]
	public void AdCheckKeepsItsGateOrderAndTimers()
	{
		using (Session s = new Session())
		{
			s.Run("wait 6");
			AdsController ads = AdsController.Instance;
			// With every network timer at zero no network is ready, so only the gate settles the
			// first two checks.
			ads.AdmobTimer = ads.VungleTimer = ads.ADCTimer = ads.AdBuddizTimer = ads.CBTimer = 0;
			// The gate: enough wins since the last ad and enough stages played.
			ads.GlobalMinStageCounter = ads.GlobalMinStageLimit;
			Assert.Equal(AdsType.NONE, ads.AdCheck());
			Assert.DoesNotContain("GA: Ads", s.Output);
			ads.GlobalAdUnitCounter = ads.GlobalAdUnitLimit;
			Assert.Equal(AdsType.NONE, ads.AdCheck());
			Assert.Contains("GA: Ads:Failed:Auto 1", s.Output);

			// The asserts below fix which ready network AdCheck prefers: Vungle over AdColony over
			// Chartboost over AdBuddiz, while an AdMob timer past its time is not picked.
			ads.AdmobTimer = ads.AdmobTime + 1;
			ads.AdBuddizTimer = ads.AdBuddizTime;
			Assert.Equal(AdsType.AdBuddiz, ads.AdCheck());
			ads.CBTimer = ads.CBTime;
			Assert.Equal(AdsType.Chartboost, ads.AdCheck());
			ads.ADCTimer = ads.ADCTime;
			Assert.Equal(AdsType.AdColony, ads.AdCheck());
			ads.VungleTimer = ads.VungleTime;
			Assert.Equal(AdsType.Vungle, ads.AdCheck());
			// A Vungle video restarts the shared video cooldown and the gate.
			s.Run("wait 0.2");
			Assert.True(ads.VungleTimer < 1 && ads.ADCTimer < 1 && ads.GlobalAdTimer < 1);
			Assert.Equal(0, ads.GlobalAdUnitCounter);

			// With showAdvertisement at 0 no network is chosen, even with the gate open and Vungle
			// ready.
			GameData.Instance.data.showAdvertisement = 0;
			ads.GlobalAdUnitCounter = ads.GlobalAdUnitLimit;
			ads.VungleTimer = ads.VungleTime;
			Assert.Equal(AdsType.NONE, ads.AdCheck());
		}
	}

	[Fact]
	public void BannerHeightLiftsTheBoardUntilAdsAreRemoved()
	{
		Session s = new Session();
		s.Run("wait 0.2");
		// AD_HEIGHT is the 150-pixel banner scaled from screen height to the base height, and each
		// piece panel's bottom anchor sits at the base height less that.
		Assert.Equal(150f * GameObjectHelper.BASE_HEIGHT / Screen.height, GameObjectHelper.AD_HEIGHT, 2);
		foreach (UIRect panel in s.Helper.PiecePanels)
			Assert.Equal((int)(GameObjectHelper.BASE_HEIGHT - GameObjectHelper.AD_HEIGHT), panel.bottomAnchor.absolute);
		// The approved purchase of remove_ads hides the banner; afterwards the base height is
		// expected to be 450 and each panel's anchor 42.
		AndroidInAppPurchaseManager.instance.ApproveNextPurchase();
		GameBilling.purchase("remove_ads");
		Assert.Contains("ad: AdMob banner hidden", s.Run("wait 0.2"));
		Assert.Equal(450f, GameObjectHelper.BASE_HEIGHT);
		foreach (UIRect panel in s.Helper.PiecePanels)
			Assert.Equal(42, panel.bottomAnchor.absolute);
		// The restarted session is expected to remember the purchase and never show the banner.
		using (Session again = s.Restart())
		{
			again.Run("wait 1", "click start", "wait 1");
			Assert.DoesNotContain("ad: AdMob banner", again.Output);
		}
	}

	[Fact]
	public void RatingPromptFollowsAWinOnceItsReminderHasPassed()
	{
		using (Session s = new Session().ToSets().Enter(1))
		{
			// A stage counter of -10 keeps the interstitial gate shut, so the win leads to the
			// rating prompt alone.
			AdsController.Instance.GlobalMinStageCounter = -10;
			GameData.Instance.remindRate = DateTime.Now.AddMinutes(-1);
			Assert.Contains("dialog: Rate us", s.Solve() + s.Run("wait 0.5"));
			// Answer 1 postpones: the reminder moves about a day ahead and isRate stays 0; answer
			// 0, further down, opens the store page and sets isRate to 1 in both the prefs and
			// GameData.
			SendAnswer("1", s);
			Assert.True(DateTime.Parse(PlayerPrefs.GetString("remindRate")) > DateTime.Now.AddHours(23));
			Assert.Equal(0, PlayerPrefs.GetInt("isRate"));

			s.Run("wait 4", "click next stage", "wait 4");
			GameData.Instance.remindRate = DateTime.Now.AddMinutes(-1);
			Assert.Contains("dialog: Rate us", s.Solve() + s.Run("wait 0.5"));
			Assert.Contains("open url: market://", SendAnswer("0", s));
			Assert.Equal(1, PlayerPrefs.GetInt("isRate"));
			Assert.Equal(1, GameData.Instance.isRate);
		}
	}

	/// <summary>The device's answer to the rating dialog, as the native side sends it.</summary>
	static string SendAnswer(string button, Session s)
	{
		int from = s.Output.Length;
		GameObject.Find("AndroidRateUsPopUp").SendMessage("OnRatePopUpCallBack", button);
		return s.Output.Substring(from);
	}
}
