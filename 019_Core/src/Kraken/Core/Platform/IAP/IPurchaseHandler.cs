/*
 * Declares an in-app purchase handler whose connect, product, purchase and consume calls report
 * back through callbacks rather than return values. Products are split into one-off purchases and
 * subscriptions.
 */
using System;
using System.Collections.Generic;

namespace Kraken.Core.Platform.IAP
{
    public interface IPurchaseHandler
    {
        void Init();
        void Connect(Action<bool> onConnect);
        void GetProducts(string[] ids, ProductType type, Action<List<ProductData>> onProductsReceived);
        void GetPurchases(ProductType type, Action<GetPurchasesResult> onPurchasesReceived);
        /// <summary>
        /// The default payload is a single space, not an empty string.
        /// </summary>
        void PurchaseItem(Action<PurchaseResult> onPurchase, ProductData product, ProductType itemType,
            string payload = " ");
        void ConsumeItem(Action<PurchaseConsumeResult> onConsumed, PurchaseData purchase, ProductType itemType, string payload = " ");
        void Disconnect();
        void Dispose();
    }

    public enum ProductType
    {
        IN_APP_PURCHASE,SUBSCRIPTION
    }
}
