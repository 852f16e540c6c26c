/*
 * Holds the store session: the store popup, the server store data, the product list and a
 * connection flag, and tells listeners when the store is finished. Start creates the popup through
 * the mediator and hands the mediator on, so SetMediator must come first. Dispose releases the
 * popup and drops all listeners.
 */
using System.Collections.Generic;
using Core.Data.Server.Store;
using Core.Interfaces;
using Core.Interfaces.Core;
using Core.Interfaces.Store.Instances;
using Core.Interfaces.Store.Listeners;
using Core.Interfaces.Store.Scenes;
using Kraken.Core;
using Kraken.Core.Platform.IAP;

namespace CALLANIX.Modules.Store.Instance
{
    public class StoreInstance : Object, IStoreInstance, INotifier<IStoreCompleteListener>
    {
        private readonly List<IStoreCompleteListener> _Listeners = new List<IStoreCompleteListener>();
        private IMediator _Mediator;
        public IStorePopup StorePopup { get; private set; }
        /// <summary>
        /// StoreData, ProductData and Connected are filled in from outside this class.
        /// </summary>
        public StoreServerData StoreData { get; set; }
        public List<ProductData> ProductData { get; set; }
        public bool Connected { get; set; }

        public void SetMediator(IMediator mediator)
        {
            _Mediator = mediator;
        }

        public void Start()
        {
            StorePopup = _Mediator.Create<IStorePopup>();
            StorePopup.SetMediator(_Mediator);
        }

        public void OnStoreComplete()
        {
            // Backwards iteration lets a listener deregister itself during the callback.
            for (var i = _Listeners.Count - 1; i >= 0; i--)
                _Listeners[i].OnStoreComplete();
        }

        public void RegisterListener(IStoreCompleteListener listener)
        {
            if (!_Listeners.Contains(listener))
                _Listeners.Add(listener);
        }

        public void DeregisterListener(IStoreCompleteListener listener)
        {
            if (_Listeners.Contains(listener))
                _Listeners.Remove(listener);
        }

        public override void Dispose()
        {
            _Disposed = true;
            StorePopup?.Dispose();
            StorePopup = null;
            // Clearing the list means no listener hears from this instance after disposal.
            _Listeners.Clear();
        }
    }
}
