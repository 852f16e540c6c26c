/*
 * Holds the state of one purchase in progress and its popup, and tells listeners whether it
 * succeeded. SetMediator must come first, because Initialise creates the purchase popup through
 * the mediator and fills it from the store element and product data. Success and NewCreditData are
 * set from outside; OnPurchaseComplete then broadcasts Success to the listeners. Dispose releases
 * the popup.
 */
using System.Collections.Generic;
using Core.Data.Server.Store;
using Core.Data.Server.User;
using Core.Interfaces;
using Core.Interfaces.Core;
using Core.Interfaces.Store.Instances;
using Core.Interfaces.Store.Listeners;
using Core.Interfaces.Store.Scenes;
using Kraken.Core;
using Kraken.Core.Platform.IAP;

namespace CALLANIX.Modules.Store.Instance
{
    public sealed class PurchaseInstance : Object, IPurchaseInstance, INotifier<IPurchaseCompleteListener>
    {
        private readonly List<IPurchaseCompleteListener> _Listeners = new List<IPurchaseCompleteListener>();
        private IMediator _Mediator;
        public IPurchasePopup Popup { get; private set; }
        public ProductData ProductData { get; private set; }
        public StoreElementData StoreData { get; private set; }
        /// <summary>
        /// Read by OnPurchaseComplete, so it must be set before that call.
        /// </summary>
        public bool Success { get; set; }
        public UserCreditData NewCreditData { get; set; }

        public void SetMediator(IMediator mediator)
        {
            _Mediator = mediator;
        }

        public void Initialise(StoreElementData storeData, ProductData productData)
        {
            ProductData = productData;
            StoreData = storeData;
            Popup = _Mediator.Create<IPurchasePopup>();
            Popup.PurchaseElement.SetPrice(productData.LocalisedPrice);
            // Formats the value with group separators, e.g. a Value of 1500 shows as "+1,500"
            // under a comma-grouping culture.
            Popup.PurchaseElement.SetQuantity($"+{storeData.Value:n0}");
            Popup.PurchaseElement.SetProduct(storeData.ProductId);

            // The popular and sale badges are only ever switched on here, never switched off.
            if (storeData.Popular)
                Popup.PurchaseElement.SetPopular();

            if (storeData.Sale)
                Popup.PurchaseElement.SetSale();
        }

        public void OnPurchaseComplete()
        {
            // Iterates backwards so a listener may deregister itself while being notified.
            for (var i = _Listeners.Count - 1; i >= 0; i--)
                _Listeners[i].OnPurchaseComplete(Success);
        }

        public void RegisterListener(IPurchaseCompleteListener listener)
        {
            if (!_Listeners.Contains(listener))
                _Listeners.Add(listener);
        }

        public void DeregisterListener(IPurchaseCompleteListener listener)
        {
            if (_Listeners.Contains(listener))
                _Listeners.Remove(listener);
        }

        public override void Dispose()
        {
            _Disposed = true;
            // The popup may be null if Initialise never ran, hence the null check.
            Popup?.Dispose();
            Popup = null;
        }
    }
}
