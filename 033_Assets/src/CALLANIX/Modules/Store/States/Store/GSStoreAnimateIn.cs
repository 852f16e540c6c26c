/*
 * Shows the store popup and waits for it to finish displaying, then ends and chains to the connect
 * state. The popup listener is held only while this state is active.
 */
using Core.Interfaces;
using Core.Interfaces.Store.Instances;
using Core.Interfaces.Store.Listeners;
using Core.Interfaces.Store.Scenes;
using Core.Interfaces.UI.Popups.Listeners;
using Kraken.Core.GameLogic.States;
using Kraken.Core.SlotTemplate.States.DefaultStates;


namespace CALLANIX.Modules.Store.States.Store {
    public sealed class GSStoreAnimateIn : BaseState, IPopupDisplayedListener {

        //Fields
        private readonly IMediator _Mediator;
        private IStorePopup _Popup;

        //Contructors
        public GSStoreAnimateIn(IMediator mediator) : base(nameof(GSStoreAnimateIn)) {
            _Mediator = mediator;
        }

        protected override void OnEnter() {
            base.OnEnter();
            
            _Popup = _Mediator.GetService<IStoreInstance>().StorePopup;
            // Registered before Display, so a displayed callback raised during that call is not
            // missed.
            _Popup.RegisterListener(this);
            _Popup.Display();
            _Popup.Visible = true;
        }

        //IPopupDisplayedListener
        public void OnPopupDisplayed() {
            EndState = true;
            this.SetNextGameState(new GSStoreConnect(_Mediator));
        }

        protected override void OnExit() {
            base.OnExit();
            // Removing the listener stops later popup events from reaching a state that has ended.
            _Popup.DeregisterListener(this);
        }

    }

}
