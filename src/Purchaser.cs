using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

// Deriving the Purchaser class from IStoreListener enables it to receive messages from Unity Purchasing.
public class Purchaser : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Static so the store connection outlives this component across scenes; Start skips setup when
    /// it is already set.
    /// </summary>
    private static IStoreController m_StoreController;          // The Unity Purchasing system.
    private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.
    private GameManager gameManager;                            // Reference to the GameManager.
    private MainMenuPanels menuPanels;                          // Reference to the MenuPanel manager in the main menu.

    // Product identifiers for all products capable of being purchased: "convenience" general identifiers that will be
    // used on each platform. Use these strings when calling IAP methods.
    public static string product_5_Credits = "credits5";
    /// <summary>
    /// These ids must match the product ids configured in the store.
    /// </summary>
    public static string product_20_Credits = "credits20";

    private void Start()
    {
        // If the builder is not configured, set it up.
        if (m_StoreController == null)
        {
            InitializePurchasing();
        }

        gameManager = GameObject.FindGameObjectWithTag("Game Manager").GetComponent<GameManager>();
    }

    // Sets the purchaser's menuPanels reference.
    public void AssignMenuPanel(MainMenuPanels newPanelMGR)
    {
        menuPanels = newPanelMGR;
    }

    // Initialize Unity Purchasing by adding products and calling Initialize.
    public void InitializePurchasing()
    {
        // If Unity Purchasing has already been initialized, there is nothing left to do.
        if (IsInitialized())
        { 
            return;
        }

        // Configure builder.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // Add our purchasable products to the builder.
        builder.AddProduct(product_5_Credits, ProductType.Consumable);
        // Consumable, so each product can be bought repeatedly and is granted once per
        // ProcessPurchase call.
        builder.AddProduct(product_20_Credits, ProductType.Consumable);

        // Kick off the remainder of the set-up with an asynchrounous call back into this script.
        UnityPurchasing.Initialize(this, builder);
    }

    // Returns whether or not the builder has been set up.
    private bool IsInitialized()
    {
        // Both are set together in OnInitialized; until then BuyProductID refuses to buy.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    // Purchases the 5 credits product.
    public void Buy5Credits()
    {
        BuyProductID(product_5_Credits);
    }

    // Purchases the 20 credits product.
    public void Buy20Credits()
    {
        BuyProductID(product_20_Credits);
    }

    // Performs the actual purchase.
    private void BuyProductID(string productId)
    {
        if (IsInitialized())
        {
            Product product = m_StoreController.products.WithID(productId);

            if (product != null && product.availableToPurchase) 
            {
                Debug.Log($"Purchasing product asychronously: '{product.definition.id}'");
                // The result arrives later through ProcessPurchase or OnPurchaseFailed.
                m_StoreController.InitiatePurchase(product);
            } 

            // Otherwise, this product is unavailable or there has been an error during the purchase process.
            else 
            {
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }

        // Otherwise, Unity Purchasing has not been initialized yet.
        else 
        {
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }

    // Confirms if Purchaser was initialized successfully.
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Purchasing has succeeded initializing. Collect our Purchasing references.
        Debug.Log("OnInitialized: PASS");

        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
    }

    // Confirms if Purchaser failed initializing.
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    // Grants the purchased product to the player.
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // Check if this product is the 5 Credits purchase.
        if (String.Equals(args.purchasedProduct.definition.id, product_5_Credits, StringComparison.Ordinal))
        {
            // Credits are added and saved before Complete is returned, because Complete tells the
            // store the purchase was granted and it will not be delivered again.
            gameManager.AddCredits(5);
            menuPanels.EnablePurchaseSuccessPanel();
            gameManager.Save();
        }
        // Check if this product is the 20 Credits purchase.
        else if (String.Equals(args.purchasedProduct.definition.id, product_20_Credits, StringComparison.Ordinal))
        {
            gameManager.AddCredits(20);
            menuPanels.EnablePurchaseSuccessPanel();
            gameManager.Save();
        }
        // Otherwise, log that the product does not match anything.
        else
        {
            // Unrecognized products are still marked Complete, so the store does not deliver them
            // again.
            Debug.Log($"ProcessPurchase: FAIL. Unrecognized product: '{args.purchasedProduct.definition.id}'");
        }

        // Mark the purchase as processed.
        return PurchaseProcessingResult.Complete;
    }

    // If the product purchase failed for any number of reasons, OnPurchaseFailed() will be invoked.
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        string cause = "Unfortunately your purchase was unsuccessful. Please check the following issue and try again:\n \n" + failureReason;
        // failureReason is appended as its enum name.
        menuPanels.EnablePurchaseFailPanel(cause);
    }
}
