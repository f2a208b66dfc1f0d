using UnityEngine;

/// <summary>
/// In-app purchases through the billing plug-in. A paid purchase grants what its product id says
/// and is saved; an unpaid one grants nothing.
/// </summary>
public static class GameBilling
{
	public static bool isInited;

	static readonly string[] products = { "5000_points", "15000_points", "25000_points", "50000_points", "remove_ads", "point_doubler", "starter_pack" };

	/// <summary>
	/// Connects to the store; runs at every start, since a new scene has a new plug-in object.
	/// </summary>
	public static void init()
	{
		foreach (string product in products)
			AndroidInAppPurchaseManager.instance.addProduct(product);
		AndroidInAppPurchaseManager.instance.addEventListener("on_billing_setup_finished", OnBillingConnected);
		AndroidInAppPurchaseManager.instance.addEventListener("on_product_purchased", OnProductPurchased);
		AndroidInAppPurchaseManager.instance.loadStore();
	}

	public static void purchase(string SKU)
	{
		AndroidInAppPurchaseManager.instance.purchase(SKU);
	}

	static void OnBillingConnected(CEvent e)
	{
		AndroidInAppPurchaseManager.instance.removeEventListener("on_billing_setup_finished", OnBillingConnected);
		isInited = (e.data as BillingResult).isSuccess;
	}

	static void OnProductPurchased(CEvent e)
	{
		BillingResult result = e.data as BillingResult;
		if (!result.isSuccess)
		{
			AndroidMessage.Create("Purchase failed", result.message);
			return;
		}

		GameData.GameDataModel data = GameData.Instance.data;
		string SKU = result.purchase.SKU;
		if (SKU.EndsWith("_points"))
		{
			data.Balance += System.Convert.ToDecimal(SKU.Substring(0, SKU.IndexOf('_')));
			AndroidInAppPurchaseManager.instance.consume(SKU);
		}
		else if (SKU == "remove_ads")
		{
			data.showAdvertisement = 0;
			GameObjectHelper.Instance.NoAdsOwned();
			// Kept in the cloud, where RestorePurchase reads it back: "0" means no ads.
			SA_Singleton<GoogleCloudManager>.instance.updateState(0, "0");
		}
		else if (SKU == "point_doubler")
		{
			data.pointDoubler = 1;
			GameObjectHelper.Instance.DoublerOwned();
		}
		else if (SKU == "starter_pack")
		{
			data.Balance += GameObjectHelper.Instance.StarterPoints;
			data.colorSolution += GameObjectHelper.Instance.StarterItems;
			data.trackback += GameObjectHelper.Instance.StarterItems;
			GameObjectHelper.Instance.EndNewbieSale();
			AndroidInAppPurchaseManager.instance.consume(SKU);
		}
		GameData.Instance.Save();
		GameObjectHelper.Instance.UpdateItemText();
		AndroidMessage.Create("Purchase completed", "Thank you for your purchase.");
	}
}
