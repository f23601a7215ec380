/*
 * Sets up Unity IAP with the configured consumables, one non-consumable, and one subscription with
 * separate Apple and Google Play IDs, then reports purchase outcomes as plain strings to one
 * static callback. The store controller and extension provider are static and set in
 * OnInitialized, so they are shared by all Purchaser instances. Each Buy method stores its
 * callback before BuyProductID either starts the purchase or reports failure at once.
 * ProcessPurchase and OnPurchaseFailed later invoke whichever callback was stored last.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

public class Purchaser : MonoBehaviour, IStoreListener
{
    private static IStoreController m_StoreController;
    private static IExtensionProvider m_StoreExtensionProvider;

	public static string kProductIDNonConsumable = "nonconsumable";
	public static string kProductIDSubscription = "subscription";

	// Apple App Store-specific product identifier for the subscription product.
	private static string kProductNameAppleSubscription = "com.unity3d.subscription.new";

	// Google Play Store-specific product identifier subscription product.
	private static string kProductNameGooglePlaySubscription = "com.unity3d.subscription.original";
	/// <summary>
	/// Only one pending callback exists, and a new Buy call replaces it even if the earlier
	/// purchase has not finished.
	/// </summary>
	private static System.Action<string> callback;

    /// <summary>
    /// BuyConsumable selects a product by its position in this array.
    /// </summary>
    public string[] kProductIDConsumable;

    /// <summary>
    /// Skips setup when a store controller already exists from an earlier instance.
    /// </summary>
    private void Start()
    {
        if (m_StoreController == null)
        {
            InitializePurchasing();
        }
    }

    /// <summary>
    /// Registers every consumable ID, the non-consumable, and the subscription mapped to its
    /// store-specific IDs, then starts initialization; the result arrives in OnInitialized or
    /// OnInitializeFailed.
    /// </summary>
    public void InitializePurchasing()
    {
        if (IsInitialized())
        {
            return;
        }

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        //If have mutiple consumable
        for (int i = 0; i < kProductIDConsumable.Length; i++)
        {
            builder.AddProduct(kProductIDConsumable[i], ProductType.Consumable);
        }

        builder.AddProduct(kProductIDNonConsumable, ProductType.NonConsumable);

        builder.AddProduct(kProductIDSubscription, ProductType.Subscription, new IDs(){
                { kProductNameAppleSubscription, AppleAppStore.Name },
                { kProductNameGooglePlaySubscription, GooglePlay.Name },
            });

        UnityPurchasing.Initialize(this, builder);
    }

    private bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    /// <summary>
    /// An index outside kProductIDConsumable throws before any store call, after the callback has
    /// already been replaced.
    /// </summary>
    public void BuyConsumable(int index, System.Action<string> callback)
    {
        Purchaser.callback = callback;
        BuyProductID(kProductIDConsumable[index]);
    }


    public void BuyNonConsumable(System.Action<string> callback)
    {
        Purchaser.callback = callback;
        BuyProductID(kProductIDNonConsumable);
    }

    public void BuySubscription(System.Action<string> callback)
    {
        Purchaser.callback = callback;
        BuyProductID(kProductIDSubscription);
    }

    /// <summary>
    /// Starts a purchase only when the store is initialized and the product exists and is
    /// purchasable; otherwise the stored callback receives the failure text at once. A started
    /// purchase reports later through ProcessPurchase or OnPurchaseFailed.
    /// </summary>
    void BuyProductID(string productId)
    {
        if (IsInitialized())
        {
            Product product = m_StoreController.products.WithID(productId);
            if (product != null && product.availableToPurchase)
            {
                Logger.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                m_StoreController.InitiatePurchase(product);
            }
            else
            {
                Logger.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                if (callback != null)
                {
                    callback("Not purchasing product, either is not found or is not available for purchase");
                }
            }
        }
        else
        {
            if (callback != null)
            {
                callback("Not initialized");
            }
            Logger.Log("BuyProductID FAIL. Not initialized.");
        }
    }

    /// <summary>
    /// Only iOS and macOS players use Apple's restore; the lambda only logs the result, and
    /// restored products are delivered through ProcessPurchase.
    /// </summary>
    public void RestorePurchases()
    {
        if (!IsInitialized())
        {
            Logger.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            Logger.Log("RestorePurchases started ...");

            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            apple.RestoreTransactions((result) =>
            {
                Logger.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        else
        {
            Logger.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Logger.Log("OnInitialized: PASS");
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
    }


    /// <summary>
    /// Only logs, so later Buy calls report Not initialized.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Logger.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    /// <summary>
    /// Compares the product ID ordinally against the consumables first, then the non-consumable and
    /// the subscription. Any match reports Buy Success and no match reports Unrecognized product.
    /// Only a consumable match logs the analytics event. Every path returns Complete, so the store
    /// treats the transaction as finished.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
	{
		bool isComsumable = false;

		for (int i = 0; i < kProductIDConsumable.Length; i++)
		{
			if (String.Equals(args.purchasedProduct.definition.id, kProductIDConsumable[i], StringComparison.Ordinal))
			{
				Logger.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
				isComsumable = true;
				AlriRelAnalytic.LogEvent(GameEvent.inapp_buy_remove_ads_success);

                if (callback != null)
                {
                    callback.Invoke("Buy Success");
                }
				break;
			}
		}

		if (!isComsumable)
		{
            if (String.Equals(args.purchasedProduct.definition.id, kProductIDNonConsumable, StringComparison.Ordinal))
			{
                Logger.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

			    if (callback != null)
			    {
			    	callback.Invoke("Buy Success");
			    }
			}
		else if (String.Equals(args.purchasedProduct.definition.id, kProductIDSubscription, StringComparison.Ordinal))

		{
                Logger.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

			    if (callback != null)
			    {
			    	callback.Invoke("Buy Success");
			    }
			}
			else
			{
				Logger.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));

				if (callback != null)
				{
					callback.Invoke("Unrecognized product");
				}
			}
		}

		return PurchaseProcessingResult.Complete;
	}

    /// <summary>
    /// Puts the failure reason in the callback text, for example Buy failed: UserCancelled.
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{
		AlriRelAnalytic.LogEvent(GameEvent.inapp_buy_remove_ads_failed);
        if (callback != null) {
			callback.Invoke(string.Format("Buy failed: {0}", failureReason));
		}
		Logger.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
	}
}
