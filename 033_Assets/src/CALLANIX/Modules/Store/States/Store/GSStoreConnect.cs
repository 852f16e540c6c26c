/*
 * Connects the purchase manager while the store popup shows a loading message, retrying failed
 * connections and letting the close button request dismissal. Each connect result is stored on the
 * store instance. Success moves on to purchase checking. A pending dismissal, set by the close
 * button or by too many failures, turns the next result into a timed dismiss.
 */
using Core.Interfaces;
using Core.Interfaces.Store.Instances;
using Core.Interfaces.UI.Components;
using Core.Interfaces.UI.Listeners;
using Kraken.Core.Events;
using Kraken.Core.GameLogic.States;
using Kraken.Core.Language;
using Kraken.Core.Platform.IAP;
using Kraken.Core.SlotTemplate.States.DefaultStates;
using OpenTK;
using System;

namespace CALLANIX.Modules.Store.States.Store {

    public sealed class GSStoreConnect : BaseState, IButtonListener {

        //Fields
        private readonly IMediator _Mediator;
        private IStoreInstance _StoreInstance;
        /// <summary>
        /// Set by the close button or by the attempt limit, and read only when a connect result
        /// arrives.
        /// </summary>
        private bool _DismissRequested;
        private int _ConnectionAttempts;
        private int _ConnectionAttemptLimit = 10;

        //Contructors
        public GSStoreConnect(IMediator mediator) : base(nameof(GSStoreConnect)) {
            _Mediator = mediator;
        }

        protected override void OnEnter() {
            base.OnEnter();

            _StoreInstance = _Mediator.GetService<IStoreInstance>();
            _StoreInstance.StorePopup.LoadingVisual.Visible = true;
            _StoreInstance.StorePopup.LoadingVisual.SetText(LanguageManager.GetString("StoreLoading"));
            _StoreInstance.StorePopup.CloseButton.RegisterListener(this);

            PurchaseManager.Instance.Connect(OnConnected);
        }

        private void OnConnected(bool result) {
            _StoreInstance.Connected = result;
            // Checked before the result, so a dismissal wins even when this attempt connected.
            if (_DismissRequested) {
                _StoreInstance.StorePopup.LoadingVisual.SetText(LanguageManager.GetString("StoreConnectFailed"));
                new TimedCallback(TimeSpan.FromSeconds(3), () => {
                    this.SetNextGameState(new GSStoreDismiss(_Mediator));
                    EndState = true;
                }, null, TimedCallback.CallbackLevel.Game); ;
            } else {
                if (!result) {
                    // The retry is issued before counting. With the limit of 10, the tenth failure
                    // sets the dismiss flag, and the result of the eleventh connect call then
                    // leads to dismissal.
                    PurchaseManager.Instance.Connect(OnConnected);
                    _ConnectionAttempts++;
                    if(_ConnectionAttempts >= _ConnectionAttemptLimit) {
                        _DismissRequested = true;
                    }
                } else {

                    EndState = true;
                    this.SetNextGameState(new GSStoreCheckingPurchases(_Mediator));
                }
            }
        }
   
        //IButtonListener
        public void OnButtonPress(IUIButton button) { }

        public void OnButtonRelease(IUIButton button) {
            _DismissRequested = true;
        }

        protected override void OnExit() {
            base.OnExit();
            _StoreInstance.StorePopup.CloseButton.DeregisterListener(this);
        }

    }

}
