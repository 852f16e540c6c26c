/*
 * Asks the game server to confirm a purchase and passes the verdict to registered listeners.
 * Verify stores the purchase, calls the server economy's ConfirmPurchase with OnVerifyComplete as
 * callback, and both that callback and OnServerFailed report back with the stored purchase. Call
 * SetMediator before Verify, since the server is looked up through the mediator.
 */
using System.Collections.Generic;
using Core.Data.Server.Store;
using Core.Data.Server.User;
using Core.Interfaces;
using Core.Interfaces.Core;
using Core.Interfaces.Server;
using Core.Interfaces.Store.Controllers;
using Core.Interfaces.Store.Listeners;
using Kraken.Core.Platform.IAP;

namespace CALLANIX.Modules.Store.Controllers
{
    public class PurchaseVerifier : IPurchaseVerifier
    {
        private readonly List<IPurchaseVerificationListener> _Listeners =
            new List<IPurchaseVerificationListener>();

        private IMediator _Mediator;

        /// <summary>
        /// Holds the purchase given to the latest Verify call; every report, success or failure,
        /// carries this value.
        /// </summary>
        private PurchaseData _PurchaseData;

        public void SetMediator(IMediator mediator)
        {
            _Mediator = mediator;
        }

        public void Verify(PurchaseData purchaseData)
        {
            _PurchaseData = purchaseData;
            // An empty or null purchase token is replaced by a single space before being sent.
            _Mediator.GetService<IServer>().Economy.ConfirmPurchase(
                purchaseData.Id, string.IsNullOrEmpty(purchaseData.PurchaseToken)? " " : purchaseData.PurchaseToken,
                OnVerifyComplete);
        }

        private void OnVerifyComplete(PurchaseConfirmData confirmData)
        {
            for (var i = _Listeners.Count - 1; i >= 0; i--)
                _Listeners[i].OnVerificationComplete(confirmData.Success, confirmData.CreditData,
                    _PurchaseData);
        }

        public void RegisterListener(IPurchaseVerificationListener listener)
        {
            if (!_Listeners.Contains(listener))
                _Listeners.Add(listener);
        }

        public void DeregisterListener(IPurchaseVerificationListener listener)
        {
            if (_Listeners.Contains(listener))
                _Listeners.Remove(listener);
        }

        /// <summary>
        /// Reports failure with null credit data; this loop uses foreach, so listeners must not
        /// deregister while it runs.
        /// </summary>
        public void OnServerFailed(IServer server, int failCode, string payload)
        {
            foreach (IPurchaseVerificationListener t in _Listeners)
                t.OnVerificationComplete(false, null, _PurchaseData);
        }
    }
}
