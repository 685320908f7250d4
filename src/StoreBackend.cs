/*
 * Wraps Unity IAP. The constructor registers every product as non-consumable with its per-store
 * IDs and starts initialization with this object as the listener. The store calls back here, and
 * results are forwarded as events: the product list on initialization, a product ID after a
 * purchase passes receipt validation, and a failure reason otherwise. A purchase requested before
 * initialization fails at once with PurchasingUnavailable.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

public class StoreBackend : IStoreListener
{
    IStoreController controller;
    IExtensionProvider extensions;

    public event Action<Product[]> Initialized;
    public event Action<string> ProductPurchased;
    public event Action<PurchaseFailureReason> PurchaseFailed;

    public bool IsInitialized => controller != null;

    public StoreBackend(string[] ids, string[] iosIds, string[] androidIds)
    {
        // The three arrays are parallel, so index i in each names the same product.
        if (ids.Length != iosIds.Length || ids.Length != androidIds.Length)
        {
            throw new System.ArgumentException("ids are not consistent.");
        }

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        for (int i = 0, n = ids.Length; i < n; i++)
        {
            builder.AddProduct(ids[i], ProductType.NonConsumable,
                new IDs
                {
                    {androidIds[i], GooglePlay.Name},
                    {iosIds[i], AppleAppStore.Name},
                });
        }

        UnityPurchasing.Initialize(this, builder);
    }

    public void Purchase(string productId)
    {
        if (controller == null)
        {
            OnPurchaseFailed(null, PurchaseFailureReason.PurchasingUnavailable);
            return;
        }

        controller.InitiatePurchase(productId);
    }

    public void RestorePurchases()
    {
        // Nothing is requested from the store; the dialog only tells the player that restoring
        // happens automatically.
        Drakesio.Dialog.Show("Purchases were automatically restored", "Close");
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Storing the controller is what makes IsInitialized true and lets Purchase reach the
        // store.
        this.controller = controller;
        this.extensions = extensions;

        // Passes an empty array instead of null when no product list exists.
        Initialized?.Invoke((controller.products == null || controller.products.all == null) ? new Product[0] : controller.products.all);
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // The failure is only logged. The controller stays null, so IsInitialized remains false
        // and purchases report PurchasingUnavailable.
        Debug.Log(error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        var pId = e.purchasedProduct.definition.id;

        var validPurchase = true; // Presume valid for platforms with no R.V.

        var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.identifier);
        try
        {
            // On Google Play, result has a single product ID.
            // On Apple stores, receipts contain multiple products.

            var result = validator.Validate(e.purchasedProduct.receipt);
            // For informational purposes, we list the receipt(s)
            Debug.Log("Receipt is valid. Contents:");
            foreach (IPurchaseReceipt productReceipt in result)
            {
                Debug.Log(productReceipt.productID);
                Debug.Log(productReceipt.purchaseDate);
                Debug.Log(productReceipt.transactionID);
            }
        }
        catch (IAPSecurityException)
        {
            Debug.Log("Invalid receipt, not unlocking content");
            validPurchase = false;
        }

        // Unlock the appropriate content here.
        if (validPurchase)
        {
            ProductPurchased?.Invoke(pId);
        }

        // Returns Complete even for an invalid receipt, so the store treats the transaction as
        // finished and ProductPurchased is simply not raised.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
    {
        PurchaseFailed?.Invoke(p);
    }
}
