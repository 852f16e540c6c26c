/*
 * Tracks a platform payout for a slot game: it records the credit bank and sets InProgress at the
 * start, then raises PayoutActive and PayoutDeactive events around derived OnPayoutBegin and
 * OnPayoutEnd hooks. At the end it compares credit before and after and cancels autoplays if
 * credit fell or can no longer cover the remaining autoplay games. Derived classes supply
 * HookPayoutEvents and UnHookPayoutEvents, which the constructor and Dispose call.
 */
using Kraken.Core.ErrorManagement;
using Kraken.Core.Events;
using Kraken.Core.Platform;
using Kraken.Core.SlotTemplate.ButtonPanel;
using Kraken.Core.SlotTemplate.Events;

namespace Kraken.Core.SlotTemplate.PayoutListener
{
    public abstract class BasePayoutListener : Object
    {
        /// <summary>
        /// The same ID is sent as the payload of both PayoutActive and PayoutDeactive.
        /// </summary>
        public static readonly int DisableLockID = 1;

        public bool InProgress { get; private set; }
        /// <summary>
        /// Credit snapshot taken in PayoutBegin and compared in PayoutEnd; it keeps the last
        /// begin's value until the next payout starts.
        /// </summary>
        protected Currency _StartCredit;

        protected readonly BaseButtonPanel _ButtonPanel;

        #region Abstract Methods

        protected abstract void HookPayoutEvents();

        protected abstract void UnHookPayoutEvents();

        #endregion

        protected BasePayoutListener(BaseButtonPanel buttonPanel)
        {
            _ButtonPanel = buttonPanel;
            // This runs before the derived constructor body, so an override cannot rely on state
            // that body sets.
            HookPayoutEvents();
        }

        protected void PayoutBegin(object data)
        {
            Logger.Log(Logger.LogType.NOTICE, "Platform payout in progress");
            InProgress = true; 
            _StartCredit = PalGateway.ActivePal.GetCreditBank(true);
            OnPayoutBegin();
            EventsService.TriggerEvent(DefinedTemplateEvents.PayoutEvents.PayoutActive, DisableLockID);
        }

        protected virtual void OnPayoutBegin()
        {
            
        }

        protected void PayoutEnd(object data)
        {
            Logger.Log(Logger.LogType.NOTICE, "Platform payout has been ended");
            InProgress = false;


            var endCredit = PalGateway.ActivePal.GetCreditBank(true);
            // Credit needed to play the remaining autoplays at the current stake, e.g. 10 games at
            // a stake of 20 gives 200.
            var maxAutoplayThreshold = (Currency)(long)NativeGame.AutoplayController.AvailableGames() * NativeGame.Connector.CurrentStakeValue;
            OnPayoutEnd();
            EventsService.TriggerEvent(DefinedTemplateEvents.PayoutEvents.PayoutDeactive, DisableLockID);
            // Cancels if credit dropped during the payout or is below the threshold: start 500,
            // end 150, threshold 200 cancels; start 100, end 300, threshold 200 does not.
            if (_StartCredit > endCredit || endCredit < maxAutoplayThreshold)
            {
                NativeGame.ButtonPanel.CancelAutoplays();
                EventsService.TriggerEvent(DefinedTemplateEvents.AutoplayEvents.AutoplaysCancelled, null);
            }
        }

        protected virtual void OnPayoutEnd()
        {
            
        }

        public override void Dispose()
        {
            _Disposed = true;
            UnHookPayoutEvents();
        }
        
    }
}
