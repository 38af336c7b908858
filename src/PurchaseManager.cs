/*
 * Sets up Unity IAP purchases: on Awake it registers three consumable card-pack ids and one
 * non-consumable remove-ads id, then initializes the store with this object as its listener. The
 * store hands back its controller and extensions, which are kept in static fields shared by every
 * instance. BuyConsumable and BuyNonConsumable look up an id by index, and BuyProductID checks the
 * store is ready and the product can be bought before starting the purchase. When a purchase
 * completes, ProcessPurchase raises one of the two static events by product type and reports the
 * purchase complete. CheckBuyNoAds reads the saved flag first and falls back to the store's
 * receipt.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// In-app purchases through Unity IAP: card packs (consumables, in the order of ConsumableShop.cons)
/// and removing ads (non-consumable). A completed purchase is announced by product type.
/// </summary>
public class PurchaseManager : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Being static, these are filled by whichever instance's initialization succeeds and are read
    /// by the static CheckBuyNoAds.
    /// </summary>
    private static IStoreController m_StoreController;
    private static IExtensionProvider m_StoreExtensionProvider;

    /// <summary>
    /// The array order sets the index that BuyConsumable takes: 0 is the small pack and 2 the large
    /// one.
    /// </summary>
    public string[] C_PRODUCTS = new string[] { "cards_pack_small", "cards_pack_medium", "cards_pack_large" };
    public static string[] NC_PRODUCTS = new string[] { "remove_ads" };

    public static event Action<PurchaseEventArgs> OnPurchaseConsumable;
    public static event Action<PurchaseEventArgs> OnPurchaseNonConsumable;

    private void Awake()
    {
        InitializePurchasing();
    }

    public void InitializePurchasing()
    {
        // A second instance, or a second call, does nothing once the store has answered.
        if (IsInitialized())
        {
            return;
        }

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        foreach (string product in C_PRODUCTS)
        {
            builder.AddProduct(product, ProductType.Consumable);
        }
        foreach (string product in NC_PRODUCTS)
        {
            builder.AddProduct(product, ProductType.NonConsumable);
        }
        UnityPurchasing.Initialize(this, builder);
    }

    private static bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    /// <summary>
    /// The index must be 0 to 2; any other value throws before the store is touched.
    /// </summary>
    public void BuyConsumable(int index)
    {
        BuyProductID(C_PRODUCTS[index]);
    }

    public void BuyNonConsumable(int index)
    {
        BuyProductID(NC_PRODUCTS[index]);
    }

    /// <summary>
    /// True once ads were removed: the saved flag, or the store's receipt for the product.
    /// </summary>
    public static bool CheckBuyNoAds()
    {
        // The saved flag is checked before the store, so a player who removed ads is still
        // recognized while the store is not initialized.
        if (GameManager.singleton != null && GameManager.singleton.playerStats.Advertise)
        {
            return true;
        }
        // This is false until the store has answered OnInitialized.
        return IsInitialized() && m_StoreController.products.WithID(NC_PRODUCTS[0]).hasReceipt;
    }

    void BuyProductID(string productId)
    {
        if (!IsInitialized())
        {
            Debug.Log("BuyProductID FAIL. Not initialized.");
            return;
        }

        Product product = m_StoreController.products.WithID(productId);
        // A product that is missing or not available for purchase is only logged, and the caller
        // gets no failure callback.
        if (product != null && product.availableToPurchase)
        {
            m_StoreController.InitiatePurchase(product);
        }
        else
        {
            Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
        }
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    /// <summary>
    /// Any product that is not Consumable raises the non-consumable event.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        if (args.purchasedProduct.definition.type == ProductType.Consumable)
        {
            OnPurchaseConsumable?.Invoke(args);
        }
        else
        {
            OnPurchaseNonConsumable?.Invoke(args);
        }
        // Complete is returned even when no handler is subscribed, so a purchase nobody listened
        // for is still marked done.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.id, failureReason));
    }
}
