// Stand-in for the in-app billing part of the Android native plug-in: the store sets up a frame
// after it is loaded and nothing is ever paid, except the one purchase a test approves.
using UnityEngine;

public class GooglePurchaseTemplate
{
	public string SKU;
}

public class BillingResult
{
	public bool isSuccess;
	public string message;
	public GooglePurchaseTemplate purchase;
}

public class AndroidInAppPurchaseManager : SA_Singleton<AndroidInAppPurchaseManager>
{
	// The instance whose next purchase a test approved; lost on a reset or a new instance.
	static AndroidInAppPurchaseManager approved;

	static AndroidInAppPurchaseManager()
	{
		Engine.Resetting += Reset;
	}

	static void Reset()
	{
		approved = null;
	}

	public void addProduct(string sku)
	{
	}

	public void loadStore()
	{
		BillingResult result = new BillingResult();
		result.isSuccess = true;
		result.message = "Billing is set up.";
		DispatchLater("on_billing_setup_finished", result);
	}

	/// <summary>Only tests call this: it makes the next purchase on this instance answer paid.</summary>
	public void ApproveNextPurchase()
	{
		approved = this;
	}

	public void purchase(string sku)
	{
		bool paid = approved != null && approved == this;
		approved = null;
		Debug.Log("billing: purchase " + sku);

		BillingResult result = new BillingResult();
		result.purchase = new GooglePurchaseTemplate();
		result.purchase.SKU = sku;
		if (paid)
		{
			result.isSuccess = true;
			result.message = "Payment completed.";
		}
		else
		{
			result.isSuccess = false;
			result.message = "Payment was not completed.";
		}
		PluginFrames.Later(delegate
		{
			if (this == null)
				return;
			if (paid)
				Debug.Log("billing: " + sku + " paid");
			dispatch("on_product_purchased", result);
		});
	}

	public void consume(string sku)
	{
		BillingResult result = new BillingResult();
		result.isSuccess = true;
		result.message = "Consumed.";
		result.purchase = new GooglePurchaseTemplate();
		result.purchase.SKU = sku;
		DispatchLater("on_product_consumed", result);
	}
}
