/*
 * Runs one store purchase as a parent game state. StartState stores the mediator, store element
 * and product, then starts this state. OnEnter sets up the shared IPurchaseInstance service with
 * that data and starts GSPurchaseAnimateIn, which leads on to the waiting state, then the success
 * or failed state, then the dismiss state, all of which read the popup and data from that
 * instance. When OnPurchaseComplete arrives, the state ends and relays the result to its own
 * listeners. OnExit then deregisters from the instance service and destroys it.
 */
using CALLANIX.Modules.Store.Data;
using Core.Data.GameEvents;
using Core.Data.Server.Store;
using Core.Data.Server.User;
using Core.Interfaces;
using Core.Interfaces.Core;
using Core.Interfaces.Core.GameEvents;
using Core.Interfaces.Server;
using Core.Interfaces.Slots;
using Core.Interfaces.Slots.Messengers;
using Core.Interfaces.Store.Controllers;
using Core.Interfaces.Store.Instances;
using Core.Interfaces.Store.Listeners;
using Core.Interfaces.Store.States;
using Core.Interfaces.UI;
using Core.Interfaces.UI.Components;
using Kraken.Core.GameLogic;
using Kraken.Core.GameLogic.States;
using Kraken.Core.Language;
using Kraken.Core.Platform.IAP;
using Kraken.Core.SlotTemplate.States.DefaultStates;
using System;
using System.Collections.Generic;

namespace CALLANIX.Modules.Store.States.Purchase
{
    public sealed class GSPurchase : BaseState, INotifier<IPurchaseCompleteListener>, IPurchaseCompleteListener, IPurchaseState
    {
        private readonly List<IPurchaseCompleteListener> _Listeners = new List<IPurchaseCompleteListener>();

        private IMediator _Mediator;
        private StoreElementData _StoreData;
        private ProductData _ProductData;

        public GSPurchase() : base(nameof(GSPurchase)) { }

        /// <summary>
        /// Use this rather than starting the state directly, because OnEnter reads these three
        /// fields and _Mediator is null until this sets it.
        /// </summary>
        public void StartState(IMediator mediator, StoreElementData elementData, ProductData productData)
        {
            _Mediator = mediator;
            _StoreData = elementData;
            _ProductData = productData;

            GameStateService.StartState(this);
        }

        protected override void OnEnter()
        {
            base.OnEnter();

            var instance = _Mediator.GetService<IPurchaseInstance>();

            instance.SetMediator(_Mediator);
            // Registering with the instance is what lets it call OnPurchaseComplete on this state,
            // and that call is what ends the state.
            instance.RegisterListener(this);

            instance.Initialise(_StoreData, _ProductData);

            GameStateService.StartState(new GSPurchaseAnimateIn(_Mediator));
        }

        public void OnPurchaseComplete(bool success)
        {
            EndState = true;

            // Walks backwards so that a listener which deregisters itself during its callback does
            // not cause the next listener to be skipped.
            for (int i = _Listeners.Count - 1; i >= 0; i--)
                _Listeners[i].OnPurchaseComplete(success);
        }

        protected override void OnExit()
        {
            base.OnExit();
            _Mediator.GetService<IPurchaseInstance>().DeregisterListener(this);
            _Mediator.DestroyService<IPurchaseInstance>();
        }

        public override void Dispose()
        {
            base.Dispose();
            _Listeners.Clear();
        }

        #region INotifier<IPurchaseCompleteListener>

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
        #endregion
    }
}
