/*
 * Sets up Unity IAP for the single non-consumable "noads" product and copies its state into
 * ShopData, saving and refreshing the shop menu when it changes. Start initialises the store only
 * while the static store is still null; otherwise it just refreshes the status. OnInitialized
 * keeps the controller that BuyNoAds needs, and a successful ProcessPurchase marks the product
 * owned.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class Purchaser : MonoBehaviour, IStoreListener
{
    public static Purchaser current;
    public static IStoreController store;
    public static string product_noads = "noads";

    void Awake()
    {
        current = this;
    }

    void Start()
    {
        if (IsInitialized())
        {
            UpdateStatus();
            return;
        }
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        builder.AddProduct(product_noads, ProductType.NonConsumable);
        UnityPurchasing.Initialize(this, builder);
    }

    public static bool IsInitialized()
    {
        return store != null;
    }

    public void BuyNoAds()
    {
        // Before the store has initialised, the purchase request is ignored without any message.
        if (IsInitialized())
            store.InitiatePurchase(product_noads);
    }

    // ready once the store knows the product, unless it is already owned
    void UpdateStatus()
    {
        // This path never lowers an owned product back to ready.
        if (store.products.WithID(product_noads) != null && ShopData.current.product_noads != ProductStatus.owned)
            SetStatus(ProductStatus.ready);
    }

    void SetStatus(int status)
    {
        // Returns early on an unchanged status, so repeated checks do not save again or redraw the
        // menu.
        if (ShopData.current.product_noads == status)
            return;
        ShopData.current.product_noads = status;
        ShopData.Save();
        if (Menu_Shop.current != null)
            Menu_Shop.current.UpdateButtons();
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        store = controller;
        UpdateStatus();
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("Store: " + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        if (e.purchasedProduct.definition.id == product_noads)
            SetStatus(ProductStatus.owned);
        // Complete tells the store the purchase is finished, whatever the product id.
        return PurchaseProcessingResult.Complete;
    }

    // an unpaid purchase leaves the product as it was: not owned
    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        Debug.Log("Purchase failed: " + reason);
    }
}
