using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Purchasing;
using System;

public class PurchaseHandler : MonoBehaviour, IStoreListener {

    public static PurchaseHandler current;

    private static IStoreController         m_StoreController;          // The Unity Purchasing system.
    private static IExtensionProvider       m_StoreExtensionProvider;   // The store-specific Purchasing subsystems.
    
    public List<ProductDescription> products;

    [Serializable]
    public struct ProductDescription
    {
        public string name;
        public string androidId;
        public string appleId;
        public ProductType productType;
    }

    public delegate void onPurchaseOk(string key);

    private static event onPurchaseOk onPurchaseOkHendler;
    public void AddOnPurchaseOk(onPurchaseOk proc) { onPurchaseOkHendler += proc; }
    public void DelOnPurchaseOk(onPurchaseOk proc) { onPurchaseOkHendler -= proc; }

    // Use this for initialization
    void Start () {
        current = this;
        if (m_StoreController == null)
        {
            InitializePurchasing();            
        }         
    }

    public void InitializePurchasing()
    {
        if (IsInitialized())
        {
            return;
        }

        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());        
        foreach (var element in products)
        {
            builder.AddProduct(element.name, element.productType, new IDs() {
                { element.appleId, AppleAppStore.Name },                        
                { element.androidId, GooglePlay.Name }});
        }
        UnityPurchasing.Initialize(this, builder);        
    }
    

    private bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }


    public void Purchase(string SKU)
    {
        // Buy the product using its general identifier. Expect a response either 
        // through ProcessPurchase or OnPurchaseFailed asynchronously.
        BuyProductID(SKU);
    }


    void BuyProductID(string productId)
    {
        // If Purchasing has been initialized ...
        if (IsInitialized())
        {
            // ... look up the Product reference with the general product identifier and the Purchasing 
            // system's products collection.
            
            Product product = m_StoreController.products.WithID(productId);
            // If the look up found a product for this device's store and that product is ready to be sold ... 
            if (product != null && product.availableToPurchase)
            {
                // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed 
                // asynchronously.
                m_StoreController.InitiatePurchase(product);
            }
        }
    }


    // Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
    // Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.
    public void RestorePurchases()
    {
        // If Purchasing has not yet been set up ...
        if (!IsInitialized())
        {
            return;
        }

        // If we are running on an Apple device ... 
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
        {
            // Fetch the Apple store-specific subsystem.
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // Begin the asynchronous process of restoring purchases. Previously purchased products 
            // are delivered through ProcessPurchase.
            apple.RestoreTransactions((result) => {
            });
        }
    }
    
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;
    }
    

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.LogError("OnInitializeFailed");
    }

    public bool IsValidPurchases()
    {
        if (IsInitialized())
        {
            for (int i = 0; i< products.Count; i++)
            {
                Product prod = m_StoreController.products.WithID(products[i].name);
                if (prod.definition.type != ProductType.Subscription)
                if (prod.metadata.localizedPrice <= 0.01M)
                {                    
                    return false;
                }
            }
        }
        else
        {
            return false;
        }
        return true;
    }
   
    public string GetCost(string productId) {
        if (m_StoreController != null)
        {
            Debug.Log("count product:" + m_StoreController.products.all.Length + " this id:" + productId);
            Product prod = m_StoreController.products.WithID(productId);

            if (prod != null)
            {
                string mprice = string.Empty;
                if (prod.metadata.localizedPrice <= 0.01M)
                {
                    return prod.metadata.localizedDescription;                    
                }

                mprice = prod.metadata.localizedPriceString;
                return mprice;

            } else
            {
                Debug.LogError("product not found");
                return "$";
            }            
        }        
        return "$";
    }

    // --- IStoreListener

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        GlobalController.current.CheckPurchase(args.purchasedProduct.definition.id);
        // проверка на разовостй
        if (onPurchaseOkHendler != null)
            onPurchaseOkHendler(args.purchasedProduct.definition.id);
        onPurchaseOkHendler = null;

        return PurchaseProcessingResult.Complete;
    }

    
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
    }
}
