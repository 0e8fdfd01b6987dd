// Stand-in for Stan's Android Native billing: a store that answers unpaid (setup succeeds, nothing owned, every purchase fails).
// The result actions are plain static delegates, so a test can answer "paid" by invoking them itself.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GoogleProductTemplate
{
	public string SKU;
	public string Price;
	public string priceAmountMicros;
	public string priceCurrencyCode;
}

public class GooglePurchaseTemplate
{
	public string SKU;
	public string developerPayload;
	public string signature;
}

public class AndroidInventory
{
	public List<GoogleProductTemplate> Products { get; } = new List<GoogleProductTemplate>();
	public List<GooglePurchaseTemplate> Purchases { get; } = new List<GooglePurchaseTemplate>();
}

public class BillingResult
{
	public BillingResult(bool isSuccess, GooglePurchaseTemplate purchase)
	{
		this.isSuccess = isSuccess;
		this.purchase = purchase;
	}

	public bool isSuccess { get; }
	public GooglePurchaseTemplate purchase { get; }
}

public class AndroidInAppPurchaseManager : SA_Singleton<AndroidInAppPurchaseManager>
{
	public static Action<BillingResult> ActionBillingSetupFinished = delegate { };
	public static Action<BillingResult> ActionRetrieveProducsFinished = delegate { };
	public static Action<BillingResult> ActionProductPurchased = delegate { };
	public static Action<BillingResult> ActionProductConsumed = delegate { };

	public AndroidInventory Inventory { get; } = new AndroidInventory();

	public void AddProduct(string sku) { Debug.Log("[billing] add product " + sku); }

	public void LoadStore()
	{
		Debug.Log("[billing] load store");
		Later(() => ActionBillingSetupFinished(new BillingResult(true, null)));
	}

	public void RetrieveProducDetails()
	{
		Debug.Log("[billing] retrieve product details");
		Later(() => ActionRetrieveProducsFinished(new BillingResult(true, null)));
	}

	public void Purchase(string sku)
	{
		Debug.Log("[billing] purchase " + sku + ": not paid");
		// The store's purchase dialog takes a frame longer than other answers, so the loading screen under it can be seen.
		Later(() => Later(() => ActionProductPurchased(new BillingResult(false, new GooglePurchaseTemplate { SKU = sku }))));
	}

	public void Consume(string sku)
	{
		Debug.Log("[billing] consume " + sku + ": nothing to consume");
		Later(() => ActionProductConsumed(new BillingResult(false, new GooglePurchaseTemplate { SKU = sku })));
	}
}
