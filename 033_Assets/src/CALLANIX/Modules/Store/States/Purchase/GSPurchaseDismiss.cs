/*
 * Closes the purchase popup after an attempt and is reached from both the success and failed
 * states. It hides the loading visual, registers for the dismissed callback and asks the popup to
 * dismiss. Once the popup reports it is dismissed, the state ends and tells the purchase instance
 * that the purchase is complete.
 */
using Core.Interfaces;
using Core.Interfaces.Store.Instances;
using Core.Interfaces.Store.Scenes;
using Core.Interfaces.UI.Popups;
using Core.Interfaces.UI.Popups.Listeners;
using Kraken.Core.GameLogic.States;
using Kraken.Core.SlotTemplate.States.DefaultStates;

namespace CALLANIX.Modules.Store.States.Purchase
{
    public sealed class GSPurchaseDismiss : BaseState, IPopupDismissedListener
    {
        private readonly IMediator _Mediator;
        private IPurchasePopup _Popup;

        public GSPurchaseDismiss(IMediator mediator) : base(nameof(GSPurchaseDismiss))
        {
            _Mediator = mediator;
        }

        protected override void OnEnter()
        {
            base.OnEnter();

            _Popup = _Mediator.GetService<IPurchaseInstance>().Popup;
            _Popup.LoadingVisual.Visible = false;

            _Popup.RegisterListener(this);
            _Popup.Dismiss();
        }

        public void OnPopupDismissed(IPopup popup)
        {
            EndState = true;
            _Mediator.GetService<IPurchaseInstance>().OnPurchaseComplete();
        }

        protected override void OnExit()
        {
            base.OnExit();

            // Stops listening so that the popup's listener list no longer holds this finished
            // state.
            _Popup.DeregisterListener(this);
        }
    }
}
