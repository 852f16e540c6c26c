/*
 * Closes the store popup. It hides the loading visual and asks the popup to dismiss. When the
 * popup reports it is gone, the state ends and the store instance is told the store is complete.
 */
using Core.Interfaces;
using Core.Interfaces.Store.Instances;
using Core.Interfaces.UI.Popups;
using Core.Interfaces.UI.Popups.Listeners;
using Kraken.Core.GameLogic.States;
using Kraken.Core.Input;
using Kraken.Core.SlotTemplate.States.DefaultStates;


namespace CALLANIX.Modules.Store.States.Store {

    public sealed class GSStoreDismiss : BaseState, IPopupDismissedListener {

        //Fields
        private readonly IMediator _Mediator;
        private Core.Interfaces.Store.Scenes.IStorePopup _Popup;

        //Contructors
        public GSStoreDismiss(IMediator mediator) : base(nameof(GSStoreDismiss)) {
            _Mediator = mediator;
        }

        protected override void OnEnter() {
            base.OnEnter();
            _Popup = _Mediator.GetService<IStoreInstance>().StorePopup;
            _Popup.LoadingVisual.Visible = false;
            // Registered before Dismiss so the dismissed callback is caught; OnExit removes it.
            _Popup.RegisterListener(this);
            _Popup.Dismiss();
        }

        //IPopupDismissedListener
        public void OnPopupDismissed(IPopup popup) {
            EndState = true;
            // This is the only place in these states that signals completion to the store
            // instance.
            _Mediator.GetService<IStoreInstance>().OnStoreComplete();
        }

        protected override void OnExit() {
            base.OnExit();
            _Popup.DeregisterListener(this);
        }

    }

}
