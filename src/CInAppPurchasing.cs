/*
 * Tracks which products the player owns through the GoogleIAB billing plugin. Start subscribes to
 * the plugin's inventory, purchase and consume success events, then starts billing and queries the
 * inventory. OnDestroy removes the subscriptions and drops all listeners. Each success handler
 * edits one set of owned SKUs and raises OnPurchasedProductsChanged. Callers name products by
 * EProductType, and the value indexes the SKU array.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CInAppPurchasing : MonoBehaviour
{
    private const string PUBLIC_KEY = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";

    // SKUs by EProductType
    private static readonly string[] m_Skus = new string[] { "get_rid_of_ads" };

    private HashSet<string> m_PurchasedSkus = new HashSet<string>();

    public event Action OnPurchasedProductsChanged;

    private void Start()
    {
        // Handlers are attached before init and the query so that the query's result reaches
        // HandleQueryInventorySucceeded.
        GoogleIABManager.queryInventorySucceededEvent += HandleQueryInventorySucceeded;
        GoogleIABManager.purchaseSucceededEvent += HandlePurchaseSucceeded;
        GoogleIABManager.consumePurchaseSucceededEvent += HandleConsumePurchaseSucceeded;

        GoogleIAB.init(PUBLIC_KEY);
        GoogleIAB.queryInventory(m_Skus);
    }

    private void OnDestroy()
    {
        GoogleIABManager.queryInventorySucceededEvent -= HandleQueryInventorySucceeded;
        GoogleIABManager.purchaseSucceededEvent -= HandlePurchaseSucceeded;
        GoogleIABManager.consumePurchaseSucceededEvent -= HandleConsumePurchaseSucceeded;
        // Clearing the event drops every outside listener along with this component.
        OnPurchasedProductsChanged = null;
    }

    public bool IsProductPurchased(EProductType product)
    {
        // Returns false until the inventory query or a purchase has reported the SKU.
        return m_PurchasedSkus.Contains(m_Skus[(int)product]);
    }

    public void PurchaseProduct(EProductType product)
    {
        GoogleIAB.purchaseProduct(m_Skus[(int)product]);
    }

    public void ConsumeProduct(EProductType product)
    {
        GoogleIAB.consumeProduct(m_Skus[(int)product]);
    }

    private void HandleQueryInventorySucceeded(List<GooglePurchase> purchases)
    {
        // The query result replaces the whole set, so a SKU missing from it is no longer owned.
        m_PurchasedSkus.Clear();
        foreach (GooglePurchase purchase in purchases)
            m_PurchasedSkus.Add(purchase.productId);

        RaisePurchasedProductsChanged();
    }

    private void HandlePurchaseSucceeded(GooglePurchase purchase)
    {
        m_PurchasedSkus.Add(purchase.productId);
        RaisePurchasedProductsChanged();
    }

    private void HandleConsumePurchaseSucceeded(GooglePurchase purchase)
    {
        // Removing a SKU that is not in the set changes nothing, but listeners are still notified.
        m_PurchasedSkus.Remove(purchase.productId);
        RaisePurchasedProductsChanged();
    }

    private void RaisePurchasedProductsChanged()
    {
        if (OnPurchasedProductsChanged != null)
            OnPurchasedProductsChanged();
    }
}
