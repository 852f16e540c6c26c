/*
 * Consumes a bought in-app item through the platform PurchaseManager, retries failed consumes,
 * then reports the result to registered listeners. ConsumePurchase stores the credit data and
 * starts the first consume; OnConsume either reissues it or broadcasts the result with that stored
 * credit data. The attempt counter and stored data are shared instance state, so one consume
 * sequence at a time is tracked.
 */
using System.Collections.Generic;
using Core.Data.Server.User;
using Core.Interfaces;
using Core.Interfaces.Core;
using Core.Interfaces.Store.Controllers;
using Core.Interfaces.Store.Listeners;
using Kraken.Core;
using Kraken.Core.Platform.IAP;

namespace CALLANIX.Modules.Store.Controllers
{
    public sealed class PurchaseConsumer : Object, IPurchaseConsumer, INotifier<IPurchaseConsumeListener>
    {
        private readonly List<IPurchaseConsumeListener> _Listeners = new List<IPurchaseConsumeListener>();
        private IMediator _Mediator;

        private PurchaseData _PurchaseData;
        private UserCreditData _CreditData;
        /// <summary>
        /// Failed consumes in the current sequence; reset to zero once listeners have been told the
        /// result.
        /// </summary>
        private int _ConsumeAttempts;
        private int _ConsumeAttemptLimit = 10;

        public void SetMediator(IMediator mediator)
        {
            _Mediator = mediator;
        }

        public void ConsumePurchase(PurchaseData purchaseData,
            UserCreditData creditData)
        {
            _CreditData = creditData;
            _PurchaseData = purchaseData;
            PurchaseManager.Instance.ConsumeItem(OnConsume, _PurchaseData,
                ProductType.IN_APP_PURCHASE, " ");
        }

        private void OnConsume(PurchaseConsumeResult result)
        {
            // With the limit of 10, the first call plus 10 retries makes 11 attempts; the 11th
            // failure raises the counter to 11, skips the retry and falls through to report
            // failure.
            if (!result.Success)
                if (++_ConsumeAttempts <= _ConsumeAttemptLimit)
                {
                    PurchaseManager.Instance.ConsumeItem(OnConsume, result.PurchaseData, result.ProductType, " ");
                    return;
                }

            _ConsumeAttempts = 0;
            // Walking backwards lets a listener deregister itself inside the callback without
            // skipping the others.
            for (var i = _Listeners.Count - 1; i >= 0; i--)
                _Listeners[i].OnConsumeComplete(result, _CreditData);
        }

        public void RegisterListener(IPurchaseConsumeListener listener)
        {
            if (!_Listeners.Contains(listener))
                _Listeners.Add(listener);
        }

        public void DeregisterListener(IPurchaseConsumeListener listener)
        {
            if (_Listeners.Contains(listener))
                _Listeners.Remove(listener);
        }

        public override void Dispose()
        {
            _Disposed = true;
        }
    }
}
