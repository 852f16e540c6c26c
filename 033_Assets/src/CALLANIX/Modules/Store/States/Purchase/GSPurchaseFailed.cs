/*
 * Shows the localised purchase-failed message on the popup's loading visual for two seconds, then
 * ends and moves to GSPurchaseDismiss.
 */
using Core.Interfaces;
using Core.Interfaces.Store.Instances;
using Kraken.Core.Events;
using Kraken.Core.GameLogic.States;
using Kraken.Core.Language;
using Kraken.Core.SlotTemplate.States.DefaultStates;
using System;

namespace CALLANIX.Modules.Store.States.Purchase
{
    public sealed class GSPurchaseFailed : BaseState
    {
        private const string PURCHASE_GROUP = "PurchaseCallback";

        private readonly IMediator _Mediator;

        public GSPurchaseFailed(IMediator mediator) : base(nameof(GSPurchaseFailed))
        {
            _Mediator = mediator;
        }

        protected override void OnEnter()
        {
            base.OnEnter();

            _Mediator.GetService<IPurchaseInstance>().Popup.LoadingVisual.SetText(LanguageManager.GetString("PurchaseFailed"));

            // Tagged with PURCHASE_GROUP so that OnExit can cancel it by group without holding a
            // reference to the callback.
            new TimedCallback(TimeSpan.FromSeconds(2), OnCallbackComplete, PURCHASE_GROUP);
        }

        private void OnCallbackComplete()
        {
            EndState = true;
            SetNextGameState(new GSPurchaseDismiss(_Mediator));
        }

        protected override void OnExit()
        {
            base.OnExit();

            // Stops a pending timer from firing OnCallbackComplete after the state has left.
            // GSPurchaseSuccess uses the same group name, so this also cancels any of its timers.
            TimedCallbackManager.CancelGroup(PURCHASE_GROUP);
        }
    }
}
