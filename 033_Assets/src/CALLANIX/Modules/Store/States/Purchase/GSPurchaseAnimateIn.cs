/*
 * Shows the purchase popup. It registers for the displayed callback before calling Display, so an
 * immediate callback is not missed. When the popup reports that it is displayed, the state ends
 * and hands over to GSWaitingPurchase.
 */
using Core.Interfaces;
using Core.Interfaces.Store.Instances;
using Core.Interfaces.Store.Scenes;
using Core.Interfaces.UI.Popups.Listeners;
using Kraken.Core.GameLogic.States;
using Kraken.Core.SlotTemplate.States.DefaultStates;

namespace CALLANIX.Modules.Store.States.Purchase
{
    public sealed class GSPurchaseAnimateIn : BaseState, IPopupDisplayedListener
    {
        private readonly IMediator _Mediator;
        private IPurchasePopup _Popup;

        public GSPurchaseAnimateIn(IMediator mediator) : base(nameof(GSPurchaseAnimateIn))
        {
            _Mediator = mediator;
        }

        protected override void OnEnter()
        {
            base.OnEnter();

            _Popup = _Mediator.GetService<IPurchaseInstance>().Popup;
            _Popup.RegisterListener(this);
            _Popup.Display();
            _Popup.Visible = true;
        }

        public void OnPopupDisplayed()
        {
            EndState = true;
            SetNextGameState(new GSWaitingPurchase(_Mediator));
        }

        protected override void OnExit()
        {
            base.OnExit();

            // Deregisters so that later displays of the same popup do not call back into this
            // finished state.
            _Popup.DeregisterListener(this);
        }
    }
}
