/*
 * Runs the open store popup. It registers with every product element on both pages, the close
 * button, both tabs and the limited product panel, shows the coin page first, and switches pages
 * when a tab is released. Choosing a product by id, or claiming the limited offer (the first store
 * element), looks up the element and product data, registers with the purchase instance and starts
 * the purchase state. Closing is ignored until OnPurchaseComplete clears the in-progress flag;
 * otherwise it moves to GSStoreDismiss.
 */
using CALLANIX.Modules.Store.States.Purchase;
using Core.Data.GameEvents;
using Core.Data.Server.Enums;
using Core.Data.Server.Store;
using Core.Interfaces;
using Core.Interfaces.Core.GameEvents;
using Core.Interfaces.Core.Input;
using Core.Interfaces.Store.Instances;
using Core.Interfaces.Store.Listeners;
using Core.Interfaces.Store.Objects;
using Core.Interfaces.Store.Scenes;
using Core.Interfaces.Store.States;
using Core.Interfaces.UI.Listeners;
using Core.Interfaces.UI.Popups.Listeners;
using Kraken.Core.GameLogic.States;
using Kraken.Core.Platform.IAP;
using Kraken.Core.SlotTemplate.States.DefaultStates;
using System.Linq;
using Core.Interfaces.UI.Components;

namespace CALLANIX.Modules.Store.States.Store
{
    public sealed class GSStoreIdle : BaseState, IProductSelectListener, IButtonListener, IProductPanelListener, 
                                      IPurchaseCompleteListener
    {
        private enum Page
        {
            COINS,
            KEYS
        }

        private readonly IMediator _Mediator;
        private IStorePopup _Popup;

        /// <summary>
        /// Tracks which page is showing, so that releasing the tab of the page already shown does
        /// nothing.
        /// </summary>
        private Page _CurrentPage;
        /// <summary>
        /// True from the start of a purchase until OnPurchaseComplete, and it blocks closing the
        /// store in the meantime.
        /// </summary>
        private bool _PurchaseInProgress;

        public GSStoreIdle(IMediator mediator) : base(nameof(GSStoreIdle))
        {
            _Mediator = mediator;
        }

        protected override void OnEnter()
        {
            base.OnEnter();

            _Popup = _Mediator.GetService<IStoreInstance>().StorePopup;
            _Popup.LoadingVisual.Visible = false;

            foreach (var element in _Popup.CoinPage.Elements)
                element.RegisterListener(this);

            foreach (var element in _Popup.KeyPage.Elements)
                element.RegisterListener(this);

            _Popup.CloseButton.RegisterListener(this);
            _Popup.CoinTab.RegisterListener(this);
            _Popup.KeyTab.RegisterListener(this);

            _Popup.LimitedProductPanel.RegisterListener((IProductSelectListener)this);
            _Popup.LimitedProductPanel.Display();

            DisplayPage(Page.COINS);
        }

        private void DisplayPage(Page page)
        {
            switch (page)
            {
                case Page.COINS:
                    ActivatePage(_Popup.CoinPage, _Popup.CoinTab);
                    DeactivatePage(_Popup.KeyPage, _Popup.KeyTab);
                    break;
                case Page.KEYS:
                    ActivatePage(_Popup.KeyPage, _Popup.KeyTab);
                    DeactivatePage(_Popup.CoinPage, _Popup.CoinTab);
                    break;
            }

            _CurrentPage = page;
        }

        private void ActivatePage(IStorePage page, ITab tab)
        {
            page.AnimateIn();

            page.SetEnabled(true);
            page.Visible = true;

            // The current tab is marked active but disabled so it cannot be pressed again.
            // DeactivatePage re-enables the other tab.
            tab.SetActive(true);
            tab.SetEnabled(false);
        }

        private void DeactivatePage(IStorePage page, ITab tab)
        {
            // Halts any running animate-in on the page being hidden, such as after a quick switch
            // between tabs.
            page.CancelAnimation();

            page.Visible = false;
            page.SetEnabled(false);

            tab.SetActive(false);
            tab.SetEnabled(true);
        }

        public void OnProductSelected(string id)
        {
            // Ignores selections made after the close button has ended this state.
            if (EndState)
                return;

            _PurchaseInProgress = true;

            _Mediator.GetService<IPurchaseInstance>().RegisterListener(this);

            // First throws if no element has this id, whereas FirstOrDefault leaves productData
            // null when the store has no matching product.
            var elementData = _Mediator.GetService<IStoreInstance>().StoreData.ElementData.First(s => s.ProductId.Equals(id));
            var productData = _Mediator.GetService<IStoreInstance>().ProductData.FirstOrDefault(s => s.ProductId.Equals(id));

            _Mediator.Create<IPurchaseState>().StartState(_Mediator, elementData, productData);
        }

        public void OnButtonPress(Core.Interfaces.UI.Components.IUIButton button)
        {
        }

        public void OnButtonRelease(Core.Interfaces.UI.Components.IUIButton button)
        {
            // Buttons are compared by reference against the popup's own controls. A release from
            // any other button is not handled.
            if (button == _Popup.CloseButton)
                OnCloseReleased();
            else if (button == _Popup.CoinTab)
                OnCoinTabReleased();
            else if (button == _Popup.KeyTab)
                OnKeyTabReleased();
        }

        private void OnCoinTabReleased()
        {
            if (_CurrentPage == Page.COINS)
                return;

            DisplayPage(Page.COINS);
        }

        private void OnKeyTabReleased()
        {
            if (_CurrentPage == Page.KEYS)
                return;

            DisplayPage(Page.KEYS);
        }

        private void OnCloseReleased()
        {
            // Closing is refused while a purchase is in progress, until OnPurchaseComplete resets
            // the flag.
            if (_PurchaseInProgress)
                return;

            SetNextGameState(new GSStoreDismiss(_Mediator));
            EndState = true;
        }

        protected override void OnExit()
        {
            base.OnExit();

            foreach (var element in _Popup.CoinPage.Elements)
                element.DeregisterListener(this);

            foreach (var element in _Popup.KeyPage.Elements)
                element.DeregisterListener(this);

            _Popup.CloseButton.DeregisterListener(this);
            _Popup.CoinTab.DeregisterListener(this);
            _Popup.KeyTab.DeregisterListener(this);

            _Popup.LimitedProductPanel.DeregisterListener((IProductPanelListener)this);

            // Covers leaving the store while still registered with the purchase instance.
            _Mediator.GetService<IPurchaseInstance>().DeregisterListener(this);
        }

        public void OnOfferClaimed()
        {
            if (EndState)
                return;

            _PurchaseInProgress = true;

            _Mediator.GetService<IPurchaseInstance>().RegisterListener(this);

            // The limited offer is taken to be the first store element, and its product is then
            // matched by that element's ProductId.
            var elementData = _Mediator.GetService<IStoreInstance>().StoreData.ElementData.First();
            var productData = _Mediator.GetService<IStoreInstance>().ProductData.FirstOrDefault(s => s.ProductId.Equals(elementData.ProductId));

            _Mediator.Create<IPurchaseState>().StartState(_Mediator, elementData, productData);
        }

        public void OnPurchaseComplete(bool success)
        {
            // The success value is ignored. Only the in-progress flag is cleared, and the listener
            // is removed so the next purchase registers afresh.
            _PurchaseInProgress = false;

            _Mediator.GetService<IPurchaseInstance>().DeregisterListener(this);
        }
    }
}
