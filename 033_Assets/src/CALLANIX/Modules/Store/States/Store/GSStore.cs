/*
 * Runs the store as a parent game state. Start keeps the mediator and hands the state to
 * GameStateService. Entering starts the store instance, registers for its completion and launches
 * the popup animate-in state, from which the child states chain onward. Leaving tears down the
 * connection and the store service, then reports completion once.
 */
using Core.Interfaces;
using Core.Interfaces.Store.Instances;
using Core.Interfaces.Store.Listeners;
using Core.Interfaces.Store.States;
using Core.Interfaces.UI;
using Kraken.Core.Events;
using Kraken.Core.GameLogic.States;
using Kraken.Core.Interfaces;
using Kraken.Core.Language;
using Kraken.Core.Platform.IAP;
using Kraken.Core.SlotTemplate.States.DefaultStates;
using OpenTK;
using System;


namespace CALLANIX.Modules.Store.States.Store {
    public sealed class GSStore : BaseState, IStoreCompleteListener, IStoreState {

        //Fields
        private IMediator _Mediator;

        //IStoreState
        public bool IsComplete => EndState;
        /// <summary>
        /// Invoked from OnExit and then cleared, so a later exit cannot report a second time.
        /// </summary>
        public Action<IStoreState> OnComplete { get; set; }

        //Contructors
        public GSStore() : base(nameof(GSStore)) { }

        //Methods
        public void Start(IMediator mediator) {
            _Mediator = mediator;
            // Start must run before entry, because OnEnter reads _Mediator.
            GameStateService.StartState(this);
        }

        public void Stop() {
            EndState = true;
        }

        protected override void OnEnter() {
            base.OnEnter();
            _Mediator.GetService<IStoreInstance>().Start();
            _Mediator.GetService<IStoreInstance>().RegisterListener(this);
            GameStateService.StartState(new GSStoreAnimateIn(_Mediator));
        }

        //IStoreCompleteListener
        public void OnStoreComplete() {
            Stop();
        }

        protected override void OnExit() {
            base.OnExit();
            _Mediator.GetService<IStoreInstance>().DeregisterListener(this);
            // Read while the store service still exists, since it is destroyed on the next line.
            if (_Mediator.GetService<IStoreInstance>().Connected) {
                PurchaseManager.Instance.Disconnect();
            }
            _Mediator.DestroyService<IStoreInstance>();
            OnComplete?.Invoke(this);
            OnComplete = null;
        }

    }

}
