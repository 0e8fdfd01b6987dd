/*
 * Lazy singleton that drives Android in-app billing through the AndroidInAppPurchaseManager
 * plugin. Init registers each product from the IAPData table that has an AppID, subscribes to
 * purchase, consume and setup events, and loads the store. Once billing connects, it fetches
 * product details, re-applies purchases already owned and copies store prices into IAPData. A
 * purchase shows the loading overlay; GEM products are consumed after purchase and the other types
 * report success through OnSuccessPurchase directly.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public delegate void IAPDelegate(string id);
public class IAPManager
{
    static IAPManager _shared;
    public static IAPManager Shared
    {
        get
        {
            if (_shared == null)
                _shared = new IAPManager();

            return _shared;
        }
    }

    /// <summary>
    /// Called with the SKU when a purchase or consume completes; when no handler is attached,
    /// consumed GEM products are credited straight to PrincessCoin.
    /// </summary>
    public IAPDelegate OnSuccessPurchase;

    /// <summary>
    /// Set only after product details load successfully.
    /// </summary>
    bool isInited = false;

    public void Init()
    {
        AndroidInit();
    }

    public void PurchaseItem(string app_id)
    {
        // The loading overlay stays up until a purchase or consume result calls Off.
        ShotLoading.Shared.On();

        SA_Singleton<AndroidInAppPurchaseManager>.Instance.Purchase(
            app_id);
    }

    public void Restore()
    {

    }

    void AndroidInit()
    {
        List<IAPData> list = GameData.Shared.GetDataArray<IAPData>();

        foreach (IAPData data in list)
        {
            if(!string.IsNullOrEmpty(data.AppID))
                SA_Singleton<AndroidInAppPurchaseManager>.instance.AddProduct(data.AppID);
        }
        
        AndroidInAppPurchaseManager.ActionProductPurchased += OnProductPurchased;
        AndroidInAppPurchaseManager.ActionProductConsumed += OnProductConsumed;
        AndroidInAppPurchaseManager.ActionBillingSetupFinished += OnBillingConnected;
        
        SA_Singleton<AndroidInAppPurchaseManager>.Instance.LoadStore();
    }

    public void OnProcessingPurchasedProduct(GooglePurchaseTemplate result)
    {
        string type = null;

        foreach (IAPData data in GameData.Shared.GetDataArray<IAPData>())
        {
            // Matches the SKU against the table and reports the sale to analytics, using the price
            // values filled in by OnRetrieveProductsFinised.
            if (data.AppID == result.SKU)
            {
                type = data.Type.ToString();
                
                UnityAnalysticManager.Shared.Transaction(result.SKU, data.CostValue, data.CurrencyCode, result.developerPayload, result.signature);

                break;
            }
        }

        // For a SKU that is not in the table, it logs the error and returns without hiding the
        // loading overlay.
        if (string.IsNullOrEmpty(type))
        {
            Debug.LogError( "id is null??? : " + result.SKU);
            return;
        }

        // GEM products are consumable: the reward is granted in OnProcessingConsumeProduct once
        // the consume succeeds, not here.
        if (type == "GEM")
        {
            SA_Singleton<AndroidInAppPurchaseManager>.Instance.Consume(result.SKU);
        }
        else
        {
            ShotLoading.Shared.Off();
            if (OnSuccessPurchase != null)
                OnSuccessPurchase(result.SKU);

        }
    }

    public void OnProcessingConsumeProduct(GooglePurchaseTemplate result)
    {
        ShotLoading.Shared.Off();

        // An attached handler takes over granting the reward; otherwise the GEM value is added to
        // PrincessCoin and saved.
        if(OnSuccessPurchase != null)
        {
            OnSuccessPurchase(result.SKU);
        }
        else
        {
            foreach (IAPData data in GameData.Shared.GetDataArray<IAPData>())
            {
                if (data.AppID == result.SKU)
                {
                    if (data.Type == IAP_TARGET_TYPE.GEM)
                    {
                        UserData.Shared.PrincessCoin += data.Value;

                        UserData.Shared.SaveData();
                    }
                }
            }
        }
    }

    void OnProductPurchased(BillingResult result)
    {
        if (result.isSuccess)
            OnProcessingPurchasedProduct(result.purchase);
        else
            ShotLoading.Shared.Off();
    }
    
    void OnProductConsumed(BillingResult result)
    {
        if (result.isSuccess)
            OnProcessingConsumeProduct(result.purchase);
        else
            ShotLoading.Shared.Off();
    }

    void OnBillingConnected(BillingResult result)
    {
        // One-shot handler: it unsubscribes on the first setup result.
        AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnBillingConnected;

        if (result.isSuccess)
        {
            SA_Singleton<AndroidInAppPurchaseManager>.Instance.RetrieveProducDetails();
            // The finish handler is attached after the request and removes itself when it runs.
            AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += OnRetrieveProductsFinised;
        }
    }

    void OnRetrieveProductsFinised(BillingResult result)
    {
        AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= OnRetrieveProductsFinised;

        if (result.isSuccess)
        {
            this.isInited = true;

            // Restores owned items: leftover GEM purchases are consumed so they can be credited,
            // and other types set their flags or unlock heroes.
            foreach (GooglePurchaseTemplate template_1 in SA_Singleton<AndroidInAppPurchaseManager>.instance.Inventory.Purchases)
            {
                foreach (IAPData data in GameData.Shared.GetDataArray<IAPData>())
                {
                    if (data.AppID == template_1.SKU)
                    {
                        if (data.Type == IAP_TARGET_TYPE.GEM)
                        {
                            SA_Singleton<AndroidInAppPurchaseManager>.Instance.Consume(template_1.SKU);
                        }
                        else if(data.Type == IAP_TARGET_TYPE.GEM_DOUBLER)
                        {
                            UserData.Shared.PurchaseDouble = true;
                        }
                        else if(data.Type == IAP_TARGET_TYPE.GET_ALL_CHAR)
                        {
                            UserData.Shared.PurchaseAllCharacter = true;
                        }
                        else if(data.Type == IAP_TARGET_TYPE.HERO)
                        {
                            List<HeroData> list = GameData.Shared.GetDataArray<HeroData>();
                            foreach (HeroData _data in list)
                            {
                                // A hero product is matched when the IAPData id is "IAP_" followed
                                // by the hero id; for example, hero id "H1" matches "IAP_H1". The
                                // hero is added only if it is not already owned.
                                string IAP_NAME = string.Format("IAP_{0}", _data.id);
                                if (IAP_NAME == data.id && !UserData.Shared.OwnUnitIDList.Contains(_data.id))
                                {
                                    UserData.Shared.OwnUnitIDList.Add(_data.id);
                                    UserData.Shared.SaveData();
                                }
                            }
                        }
                    }
                }
            }

            foreach (GoogleProductTemplate template in SA_Singleton<AndroidInAppPurchaseManager>.instance.Inventory.Products)
            {
                foreach (IAPData data in GameData.Shared.GetDataArray<IAPData>())
                {
                    if (data.AppID == template.SKU)
                    {
                        data.Cost = template.Price;
                        data.CurrencyCode = template.priceCurrencyCode;
                        // Google reports prices in millionths of the currency unit, so "1990000"
                        // becomes 1.99.
                        data.CostValue = (decimal)(float.Parse(template.priceAmountMicros) / 1000000f);
                        Debug.Log(" IAP Data Cost Value " + data.CostValue);
                        
                        break;
                    }
                }
            }
        }
    }
}
