/*
 * Loads store configuration from the server and the matching product details from the purchase
 * manager, then fills the coin and key pages and opens the idle state. Server data is requested
 * again whenever it comes back null. Product lookups retry up to a limit, after which the failure
 * path shows a message and dismisses after three seconds. The close button ends the state at once
 * and dismisses. Both callbacks check IsDisposed and EndState first, so results arriving after the
 * state has ended are dropped.
 */
using Core.Data.Server.Store;
using Core.Interfaces;
using Core.Interfaces.Server;
using Core.Interfaces.Store.Instances;
using Core.Interfaces.Store.Objects;
using Core.Interfaces.UI.Components;
using Core.Interfaces.UI.Listeners;
using Kraken.Core.Events;
using Kraken.Core.GameLogic.States;
using Kraken.Core.Language;
using Kraken.Core.Platform.IAP;
using Kraken.Core.SlotTemplate.States.DefaultStates;
using System;
using System.Collections.Generic;
using System.Linq;


namespace CALLANIX.Modules.Store.States.Store {

    public sealed class GSStoreDataRetrieval : BaseState, IButtonListener, IServerFailureListener, IServerListener {

        //Fields
        private readonly IMediator _Mediator;
        private int _GetProductsAttempts;
        private IStoreInstance _StoreInstance;
        readonly int _GetProductsAttemptLimit = 10;
        //Contructors
        public GSStoreDataRetrieval(IMediator mediator) : base(nameof(GSStoreDataRetrieval)) {
            _Mediator = mediator;
        }

        protected override void OnEnter() {
            base.OnEnter();
            _StoreInstance = _Mediator.GetService<IStoreInstance>();
            _StoreInstance.StorePopup.LoadingVisual.SetText(LanguageManager.GetString("StoreDataRetrieve"));
            _StoreInstance.StorePopup.CloseButton.RegisterListener(this);
            _Mediator.GetService<IServer>().Store.GetStoreData(OnStoreDataReceived, true);
        }

        private void OnStoreDataReceived(StoreServerData data) {
            if (IsDisposed() || EndState) {
                return;
            }

            if (data == null) {
                // A null reply repeats the request with no count and no delay.
                _Mediator.GetService<IServer>().Store.GetStoreData(OnStoreDataReceived, true);
            } else {
                _StoreInstance.StoreData = data;
                string[] productNames = data.ElementData.Select(s => s.ProductId).ToArray();
                PurchaseManager.Instance.GetProducts(productNames, ProductType.IN_APP_PURCHASE, OnProductsReceived);
            }
        }

        private void OnProductsReceived(List<ProductData> data) {
            if (IsDisposed() || EndState) {
                return;
            }

            if (data == null) {
                // The counter is incremented before comparing. With a limit of 10, the first null
                // makes it 1 and retries. The tenth null makes it 10, fails the check, resets it
                // and reports failure, so products are requested ten times in all.
                if (_GetProductsAttemptLimit > ++_GetProductsAttempts) {
                    string[] productNames = _StoreInstance.StoreData.ElementData.Select(s => s.ProductId).ToArray();
                    PurchaseManager.Instance.GetProducts(productNames, ProductType.IN_APP_PURCHASE, OnProductsReceived);
                } else {
                    _GetProductsAttempts = 0;
                    OnServerFailed(null, 0, null);
                }
            } else {
                _StoreInstance.ProductData = data;
                IStorePage coinPage = _StoreInstance.StorePopup.CoinPage;
                IStorePage keyPage = _StoreInstance.StorePopup.KeyPage;
                foreach (ProductData product in data) {
                    // The server entry for this product supplies the quantity and the sale and
                    // popular flags.
                    StoreElementData elementData = _StoreInstance.StoreData.ElementData.FirstOrDefault(s => s.ProductId.Equals(product.ProductId));

                    // The coin page is searched first, then the key page. A product found on
                    // neither page is skipped.
                    IStoreElement element = coinPage.Elements.FirstOrDefault(s => s.Id == product.ProductId);
                    if (element != null) {
                        element.SetPrice(product.LocalisedPrice);
                        // The n0 format adds group separators and no decimals, so a value of 5000
                        // shows as +5,000 in an English culture.
                        element.SetQuantity($"+{elementData.Value:n0}");
                    } else {
                        element = keyPage.Elements.FirstOrDefault(s => s.Id == product.ProductId);
                        if (element == null) {
                            continue;
                        } else {
                            element.SetPrice(product.LocalisedPrice);
                            element.SetQuantity($"+{elementData.Value:n0}");
                        }
                    }

                    // Sale takes precedence, so an element marked both shows only the sale marker.
                    if (elementData.Sale) {
                        element.SetSale();
                    } else if (elementData.Popular) {
                        element.SetPopular();
                    }
                }

                // The first entry marked Sale feeds the limited offer panel. The panel is filled
                // only when a product with that id was returned.
                StoreElementData offerData = _StoreInstance.StoreData.ElementData.FirstOrDefault(s => s.Sale);
                ProductData saleData = offerData.Sale ? data.FirstOrDefault(s => s.ProductId == offerData.ProductId) : null;
                if (saleData != null) {
                    _StoreInstance.StorePopup.LimitedProductPanel.SetProduct(offerData, saleData);
                }

                this.SetNextGameState(new GSStoreIdle(_Mediator));
                EndState = true;
            }
        }

        //IServerFailureListener
        public void OnServerFailed(IServer server, int failCode, string payload) {
            _StoreInstance.StorePopup.LoadingVisual.SetText(LanguageManager.GetString("StoreConnectFailed"));
            new TimedCallback(TimeSpan.FromSeconds(3), () => {
                this.SetNextGameState(new GSStoreDismiss(_Mediator));
                EndState = true;
            }, null, TimedCallback.CallbackLevel.Game); ;
        }
        //IButtonListener
        public void OnButtonPress(IUIButton button) { }
        public void OnButtonRelease(IUIButton button) {
            // Pressing close does not wait for pending server or product calls. Their callbacks
            // are ignored once EndState is set.
            EndState = true;
            this.SetNextGameState(new GSStoreDismiss(_Mediator));
        }

        protected override void OnExit() {
            base.OnExit();
            _StoreInstance.StorePopup.CloseButton.DeregisterListener(this);
        }

    }

}
