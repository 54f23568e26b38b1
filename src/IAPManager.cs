/*
 * Wraps Unity IAP for one non-consumable no-ads product. InitSingleton starts
 * UnityPurchasing.Initialize when no controller exists yet. Unity then calls back either
 * OnInitialized, which stores the controller and extension provider in static fields and reads the
 * receipt and localized price, or OnInitializeFailed. BuyNoAds and RestorePurchases need that
 * initialization first, and ProcessPurchase sets HasNoAdsReceip when the bought product matches.
 * UI code reads HasNoAdsReceip and NoAdsPrice.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

public class IAPManager : GameSingleton<IAPManager>, IStoreListener {

	private static IStoreController m_StoreController;          // The Unity Purchasing system.
	private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.   

	// Product identifiers for all products capable of being purchased: 
	// "convenience" general identifiers for use with Purchasing, and their store-specific identifier 
	// counterparts for use with and outside of Unity Purchasing. Define store-specific identifiers 
	// also on each platform's publisher dashboard (iTunes Connect, Google Play Developer Console, etc.)

    public const string kProductIDNoAds = "com.dorverastudio.littledemolition.noads";

    /// <summary>
    /// Set true when the store already holds a receipt, when a matching purchase completes, or when
    /// initialization fails.
    /// </summary>
    public bool HasNoAdsReceip { get; private set; }
    /// <summary>
    /// The store's localized price string; empty until OnInitialized runs.
    /// </summary>
    public string NoAdsPrice { get; private set; }

    protected override void InitSingleton () {
        base.InitSingleton();

        NoAdsPrice = string.Empty;

		// The controller is static, so a later singleton instance in the same session does not
		// initialize again.
		if (m_StoreController == null) {
			InitializePurchasing();
		}
    }

    public void InitializePurchasing() {
		// Both fields are assigned together in OnInitialized, so both being set means the store is
		// ready.
		if (IsInitialized()) {
			return;
		}

		var builder = ConfigurationBuilder.Instance (StandardPurchasingModule.Instance ());

        builder.AddProduct(kProductIDNoAds, ProductType.NonConsumable);

		// Asynchronous: the result arrives later through OnInitialized or OnInitializeFailed on
		// this listener.
		UnityPurchasing.Initialize(this, builder);
	}

	public bool IsInitialized() {
		return m_StoreController != null && m_StoreExtensionProvider != null;
	}

    public void BuyNoAds() {
        BuyProductID(kProductIDNoAds);
    }

    void BuyProductID(string productId) {
		if (IsInitialized()) {
			Product product = m_StoreController.products.WithID (productId);

			// WithID gives null for an unknown identifier, and availableToPurchase is false when
			// the store does not offer the product.
			if (product != null && product.availableToPurchase) {
				Debug.Log (string.Format ("Purchasing product asychronously: '{0}'", product.definition.id));
				// The outcome comes back later through ProcessPurchase or OnPurchaseFailed.
				m_StoreController.InitiatePurchase (product);
			} else {
				Debug.LogError ("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
			}
		} else {
            Debug.LogError("BuyProductID FAIL. Not initialized.");
		}
	}

	public void RestorePurchases() {
		if (!IsInitialized ()) {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
			return;
		}

		// Only iPhone and macOS players use the Apple extension; restored purchases are delivered
		// through ProcessPurchase.
		if (Application.platform == RuntimePlatform.IPhonePlayer || 
			Application.platform == RuntimePlatform.OSXPlayer) {
            Debug.Log("RestorePurchases started ...");

			var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions> ();
			apple.RestoreTransactions ((result) => {
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
			});
		} else {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
		}
	}

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions) {
        if (Debug.isDebugBuild) {
            Debug.Log("OnInitialized: PASS");
        }

		m_StoreController = controller;
		m_StoreExtensionProvider = extensions;

        // For a non-consumable, hasReceipt is true when the store already records it as bought,
        // for example after a reinstall.
        HasNoAdsReceip = m_StoreController.products.WithID(kProductIDNoAds).hasReceipt;
        NoAdsPrice = m_StoreController.products.WithID(kProductIDNoAds).metadata.localizedPriceString;

        Debug.Log("OnInitialized - HasNoAdsReceip : " + HasNoAdsReceip);
        Debug.Log("OnInitialized - NoAdsPrice : " + NoAdsPrice);
    }

    public void OnInitializeFailed(InitializationFailureReason error) {

        Debug.LogError("OnInitializeFailed InitializationFailureReason:" + error);

        HasNoAdsReceip = true; // Let play, just not see the Ad
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args) {

        Debug.Log("ProcessPurchase - purchasedProduct : "+args.purchasedProduct.definition.id);

        if (String.Equals(args.purchasedProduct.definition.id, kProductIDNoAds, StringComparison.Ordinal)) {
			Debug.Log (string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

            HasNoAdsReceip = true;
		}
        else {
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }

        // Complete tells Unity IAP the purchase is fully handled, for recognized and unrecognized
        // products alike.
        return PurchaseProcessingResult.Complete;
    }

    /// <summary>
    /// Only logs; HasNoAdsReceip keeps its value.
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason) {
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
	}
}
