using System;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Unity IAP listener for the three consumable diamond packs. ProcessPurchase credits the matching
/// coin amount through GlobalManager.
/// </summary>
public class Purchaser : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Set in Awake, so shop buttons reach whichever Purchaser woke most recently.
    /// </summary>
    public static Purchaser Instance;

    // Product identifiers for all products capable of being purchased
    // General handler code for Purchasing can be found below starting at BuyProductID().
    private static IStoreController m_StoreController;          // The Unity Purchasing system.
    private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

    public static string PRODUCT_100_DIAMONDS = "com.NorreBex.SortIt.diamonds100";
    public static string PRODUCT_500_DIAMONDS = "diamonds500";
    public static string PRODUCT_1000_DIAMONDS = "diamond1000";

    private void Awake()
    {
        Instance = this; 
    }

    void Start()
    {
        if (m_StoreController == null)
        {
            InitializePurchasing();
        }
    }

    public void InitializePurchasing()
    {
        // Both references arrive together in OnInitialized. Until then every purchase request is
        // refused.
        if (IsInitialized())
        {
            return;
        }

        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        //add store products
        builder.AddProduct(PRODUCT_100_DIAMONDS, ProductType.Consumable);
        builder.AddProduct(PRODUCT_500_DIAMONDS, ProductType.Consumable);
        // Consumable lets each pack be bought again and again. These IDs must match the store's
        // product IDs exactly.
        builder.AddProduct(PRODUCT_1000_DIAMONDS, ProductType.Consumable);

        UnityPurchasing.Initialize(this, builder);
    }

    private bool IsInitialized()
    {
        return (m_StoreController != null && m_StoreExtensionProvider != null);
    }

    
    public void Buy100Diamonds()
    {
        BuyProductID(PRODUCT_100_DIAMONDS);
    }
    public void Buy500Diamonds() {
        BuyProductID(PRODUCT_500_DIAMONDS);
    }
    public void Buy1000Diamonds()
    {
        BuyProductID(PRODUCT_1000_DIAMONDS);
    }



    void BuyProductID(string productId)
    {
        if (IsInitialized())
        {// ... look up the Product reference with the general product identifier and the Purchasing system's products collection.
            Product product = m_StoreController.products.WithID(productId);
            // WithID gives null for an unknown ID. availableToPurchase is false when the store did
            // not accept the product.
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                // The outcome arrives later, through ProcessPurchase or OnPurchaseFailed.
                m_StoreController.InitiatePurchase(product);
            }
            else
            {
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        else
        {
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }

    //
    // --- IStoreListener
    //
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("OnInitialized: PASS");
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
    }

    /// <summary>
    /// The controller stays null, so Buy calls log "Not initialized". Only a new Purchaser's Start
    /// would try again.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    /// <summary>
    /// Returning Complete tells Unity IAP the purchase is finished, so it is not delivered again on
    /// the next launch.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // Ordinal comparison: the ID must match character for character, case included.
        if (string.Equals(args.purchasedProduct.definition.id, PRODUCT_100_DIAMONDS, StringComparison.Ordinal))
        {
            Debug.Log("You've just bought 100 diamonds! Good times");
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            GlobalManager.Instance.AddCoins(100);
        }
        else if (string.Equals(args.purchasedProduct.definition.id, PRODUCT_500_DIAMONDS, StringComparison.Ordinal))
        {
            Debug.Log("You've just bought 500 diamonds! Good times");
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            GlobalManager.Instance.AddCoins(500);
        }
        else if (string.Equals(args.purchasedProduct.definition.id, PRODUCT_1000_DIAMONDS, StringComparison.Ordinal))
        {
            Debug.Log("You've just bought 1000 diamonds! Good times");
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            GlobalManager.Instance.AddCoins(1000);
        }
        else
        {
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }

        // Return a flag indicating whether this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
        // saving purchased products to the cloud, and when that save is delayed. 
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
        // this reason with the user to guide their troubleshooting actions.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }
}
