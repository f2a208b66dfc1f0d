/*
 * Covers the store's point and cash screens, billing through the Android purchase manager, the
 * starter-pack sale and its timer, restoring purchases, and rewarded videos. InMenu stops at the
 * main menu, where the store is entered. A purchase succeeds only when ApproveNextPurchase is
 * called before it. Otherwise billing reports the payment as not completed and grants nothing.
 * Sessions whose saves need preparing are restarted, which disposes the old session.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>The stores, billing, the starter-pack sale, restoring purchases and free coins for videos.</summary>
public class StoreTests
{
	static Session InMenu()
	{
		Session s = new Session();
		s.Run("wait 1", "click start", "wait 1.5");
		return s;
	}

	[Fact]
	public void StoreSellsItemsForPointsAndSendsShortBuyersToTheCashStore()
	{
		using (Session s = InMenu())
		{
			s.Run("click store", "wait 1");
			Assert.Equal(GameState.STORE, s.Helper.gameState);
			// With no balance, the item opens the insufficient-points pop-up instead of being
			// bought.
			s.Run("click buy solution");
			Assert.Equal(GameState.INSUFPOP, s.Helper.gameState);
			Assert.Equal(0, s.Data.colorSolution);
			s.Run("click get points", "wait 1");
			Assert.Equal(GameState.STORECASH, s.Helper.gameState);
			s.Run("click cash close");
			Assert.Equal(GameState.STORE, s.Helper.gameState);

			// 6000 points cover exactly one solution and one trackback, leaving 0.
			s.Data.Balance = 6000;
			string printed = s.Run("wait 1", "click buy solution", "wait 1", "click buy trackback");
			Assert.Contains("GA: Item:Purchased:Solution:01:01 1", printed);
			Assert.Equal(1, s.Data.colorSolution);
			Assert.Equal(1, s.Data.trackback);
			Assert.Equal(0m, s.Data.Balance);
			Assert.Equal("[ffb628]0", s.Helper.balText[1].text);
			s.Run("click store close");
			Assert.Equal(GameState.MAINMENU, s.Helper.gameState);
		}
	}

	[Fact]
	public void BillingGrantsNothingUnpaid()
	{
		using (Session s = InMenu())
		{
			string printed = s.Run("click store", "wait 1", "click UI Root/Store/Points5000", "wait 1", "click remove ads", "wait 1", "click point doubler", "wait 0.2");
			Assert.Contains("billing: purchase 5000_points", printed);
			Assert.Contains("dialog: Purchase failed - Payment was not completed.", printed);
			Assert.Equal(0m, s.Data.Balance);
			Assert.Equal(1, s.Data.showAdvertisement);
			Assert.Equal(0, s.Data.pointDoubler);
		}
	}

	[Fact]
	public void BillingGrantsWhatAPaidProductSays()
	{
		using (Session s = InMenu())
		{
			// Each approval covers one purchase, so it is repeated before every product.
			AndroidInAppPurchaseManager.instance.ApproveNextPurchase();
			s.Run("click store", "wait 1", "click UI Root/Store/Points5000", "wait 1");
			Assert.Equal(5000m, s.Data.Balance);
			AndroidInAppPurchaseManager.instance.ApproveNextPurchase();
			s.Run("click remove ads", "wait 0.5");
			Assert.Equal(0, s.Data.showAdvertisement);
			Assert.False(s.Helper.RemoveAdsOffer.activeSelf);
			// The prefs key cloud_state_0 holds 0, the same value showAdvertisement now has.
			Assert.Equal("0", PlayerPrefs.GetString("cloud_state_0"));
			AndroidInAppPurchaseManager.instance.ApproveNextPurchase();
			s.Run("click point doubler", "wait 0.5");
			Assert.Equal(1, s.Data.pointDoubler);
			Assert.False(s.Helper.DoublerOffer.collider.enabled);
			Assert.Equal("Owned", s.Helper.DoublerOffer.GetComponentInChildren<UILabel>().text);
		}
	}

	[Fact]
	public void StarterPackSaleRunsUntilBoughtOrOver()
	{
		Session first = Session.WithSets(2);
		// Clearing indices 0 to 59 opens tile 21 of set 2, which is index 60, and clearing that
		// tile shows the sale.
		for (int i = 0; i < 60; i++) first.Data.ClearedStage[i] = 7;
		first.Data.showAdvertisement = 0;
		using (Session s = first.Restart().ToSets())
		{
			s.Run("click next", "wait 1.5");
			Assert.Contains("GA: Sale:Shown:StarterPack:Auto 1", s.Enter(21).Solve() + s.Run("wait 1"));
			Assert.Equal(GameState.SALE, s.Helper.gameState);
			// isNewbieSale 1 marks the sale as running. Buying it below sets 2 and removes the
			// icon.
			Assert.Equal(1, PlayerPrefs.GetInt("isNewbieSale"));
			Assert.StartsWith("47:59:", s.Text("UI Root/SalePop/TimeLeft"));
			s.Run("click sale cancel", "wait 1.5");
			Assert.Equal(GameState.SCOREBOARD, s.Helper.gameState);
			Assert.True(s.Find("sale icon").activeSelf);

			s.Run("click sale icon");
			Assert.Equal(GameState.SALE, s.Helper.gameState);
			AndroidInAppPurchaseManager.instance.ApproveNextPurchase();
			// Bought through the icon, the sale is reported as clicked from the score board and
			// grants StarterItems solutions.
			Assert.Contains("GA: Sale:Clicked:StarterPack:Scoreboard 1", s.Run("click sale buy", "wait 0.5"));
			Assert.Equal(GameState.SCOREBOARD, s.Helper.gameState);
			Assert.Equal(2, GameData.Instance.isNewbieSale);
			Assert.Equal(s.Helper.StarterItems, s.Data.colorSolution);
			Assert.Equal(2, PlayerPrefs.GetInt("isNewbieSale"));
			Assert.Null(s.Find("sale icon"));
		}
	}

	[Fact]
	public void SaleEndsWhenItsTimeIsUp()
	{
		Session first = new Session();
		// These prefs go into the first session's file, which Restart reuses. A limit one second
		// in the past ends the sale on load, turning state 1 into 2.
		PlayerPrefs.SetInt("isNewbieSale", 1);
		PlayerPrefs.SetString("newbieSaleLimit", DateTime.Now.AddSeconds(-1).ToString());
		using (Session s = first.Restart())
		{
			Assert.Equal(2, GameData.Instance.isNewbieSale);
			Assert.Equal(2, PlayerPrefs.GetInt("isNewbieSale"));
		}
	}

	[Fact]
	public void RestoreFailsWithoutSignIn()
	{
		using (Session s = InMenu())
		{
			string printed = s.Run("click store", "wait 1", "click restore");
			Assert.Contains("google: sign-in unavailable here", printed);
			Assert.Equal("Restoring...", s.Text("UI Root/Store/RestorePurchase/Label"));
			Assert.False(s.Find("restore").collider.enabled);
			// The button stays disabled until the failure dialog appears within the 10.5-second
			// wait, and then the label returns.
			Assert.Contains("dialog: Restore failed", s.Run("wait 10.5"));
			Assert.Equal("Restore\nPurchase", s.Text("UI Root/Store/RestorePurchase/Label"));
			Assert.Equal(1, s.Data.showAdvertisement);
		}
	}

	[Fact]
	public void FreeCoinsForAVideoWithADailyLimit()
	{
		// There is no using block here because each Restart disposes the session it was called on.
		Session s = InMenu();
		s.Run("click store", "wait 1");
		string printed = s.Run("click store video", "wait 1");
		Assert.Contains("ad: Vungle rewarded video", printed);
		Assert.Contains("GA: Ads:Success:Vungle:Store 1", printed);
		// Each video pays 500 and counts one against the daily limit.
		Assert.Equal(500m, s.Data.Balance);
		Assert.Equal(GameState.PopUp, s.Helper.gameState);
		Assert.Equal(1, s.Data.AdsLimit);
		s.Run("click watch again", "wait 1", "click notice close");
		Assert.Equal(1000m, s.Data.Balance);
		Assert.Equal(GameState.STORE, s.Helper.gameState);

		// At the daily limit, the video pays nothing and shows the notice.
		s.Data.AdsLimit = s.Helper.DailyAdsLimit;
		Assert.Contains("notice: You have reached maximum limit of daily free gifts", s.Run("click store video", "wait 1"));
		Assert.Equal(1000m, s.Data.Balance);
		// The limit holds on a new start the same day; a start on a later day counts again.
		string[] toStoreVideo = { "wait 1", "click start", "wait 1.5", "click store", "wait 1", "click store video", "wait 1" };
		Session today = s.Restart();
		Assert.Contains("notice: You have reached maximum limit of daily free gifts", today.Run(toStoreVideo));
		// A last ad date of yesterday lets the count start again, so it reads 1 after one more
		// video.
		today.Data.lastAdDate = DateTime.Now.AddDays(-1);
		using (Session later = today.Restart())
		{
			later.Run(toStoreVideo);
			Assert.Equal(1500m, later.Data.Balance);
			Assert.Equal(1, later.Data.AdsLimit);
		}
	}
}
