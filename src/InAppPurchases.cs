/*
 * Wraps Unity IAP for one non-consumable "no ads" product. InitializePurchasing registers the
 * product with its per-store IDs and starts UnityPurchasing asynchronously. OnInitialized then
 * stores the controller and extension provider in static fields, and IsInitialized checks these
 * before any buy or restore. A completed purchase arrives in ProcessPurchase, which sets
 * GeneralSettings.AdsDisabled and raises AdsRemoved. Instance is set in Awake, so it points to the
 * most recently awakened component.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Purchasing;
using Assets.Scripts.Utils;

public class InAppPurchases : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// This is the product ID used inside the app; the builder maps it to each store's own ID.
    /// </summary>
    public static string NoAdsInApp = "NoAdsInApp";

    private static string NoAdsGooglePlay = "zalvitia.dices.noads";
    private static string NoAdsAppStore = string.Empty;

    /// <summary>
    /// Both stay null until OnInitialized runs. Because they are static, they are shared by every
    /// instance of this component.
    /// </summary>
    private static IStoreController m_StoreController;
    private static IExtensionProvider m_StoreExtensionProvider;

    private static InAppPurchases instance;

    public static InAppPurchases Instance { get { return instance; } }

    private void Awake()
    {
        instance = this;
    }

    public Action AdsRemoved;

    public void InitializePurchasing()
    {
        if (IsInitialized())
        {
            return;
        }
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        builder.AddProduct(NoAdsInApp, ProductType.NonConsumable, new IDs
        {
            { NoAdsAppStore, AppleAppStore.Name },
            { NoAdsGooglePlay, GooglePlay.Name },
        });

        // Initialization is asynchronous: the result comes back to this listener through
        // OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
        Logger.vAds("init purchasing");
    }

    private bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public void BuyNoAds()
    {
        BuyProductID(NoAdsInApp);
    }

    private void BuyProductID(string productId)
    {
        if (IsInitialized())
        {
            Product product = m_StoreController.products.WithID(productId);

            // WithID gives null for an ID that was not registered in InitializePurchasing.
            if (product != null && product.availableToPurchase)
            {
                Logger.vAds(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                // The result arrives later, through ProcessPurchase on success or OnPurchaseFailed
                // otherwise.
                m_StoreController.InitiatePurchase(product);
            }
            else
            {
                Logger.vAds("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        else
        {
            Logger.vAds("BuyProductID FAIL. Not initialized.");
        }
    }

    public void RestorePurchases()
    {
        if (!IsInitialized())
        {
            Logger.vAds("RestorePurchases FAIL. Not initialized.");
            return;
        }

        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            Logger.vAds("RestorePurchases started ...");

            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();

            // Restored transactions are delivered through ProcessPurchase, so a restored ad
            // removal follows the same path as a new purchase.
            apple.RestoreTransactions((result) =>
            {
                Logger.vAds("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        else
        {
            Logger.vAds("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Logger.vAds("OnInitialized: PASS");

        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Logger.vAds("OnInitializeFailed InitializationFailureReason:" + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // An ordinal comparison, so the ID must match exactly, including case.
        if (String.Equals(args.purchasedProduct.definition.id, InAppPurchases.NoAdsInApp, StringComparison.Ordinal))
        {
            Logger.vAds(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            AnalyticsManager.Log("InAppSucces_" + args.purchasedProduct.definition.id);
            GeneralSettings.AdsDisabled = true;
            if (AdsRemoved != null)
            {
                AdsRemoved();
            }
        }
        else
        {
            Logger.vAds(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }

        // Complete is returned for recognized and unrecognized products alike. It tells the store
        // the transaction is finished, so the store does not deliver it again.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Logger.vAds(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
        AnalyticsManager.Log("InAppFail_" + product.definition.id);
    }
}
