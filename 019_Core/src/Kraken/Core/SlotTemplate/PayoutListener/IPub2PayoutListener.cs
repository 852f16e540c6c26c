/*
 * Connects the shared payout handling of BasePayoutListener to the iPub2 PayoutBegin and PayoutEnd
 * events. In desktop mode both hooking and unhooking skip the events, so the two sides stay
 * matched.
 */
using Kraken.Core.Events;
using Kraken.Core.Events;
using Ipub2 = Kraken.Core.Events.Defined.Ipub2;
using Kraken.Core.GameLogic;
using Kraken.Core.SlotTemplate.ButtonPanel;

namespace Kraken.Core.SlotTemplate.PayoutListener
{
    public class IPub2PayoutListener : BasePayoutListener
    {
        public IPub2PayoutListener(BaseButtonPanel buttonPanel) : base(buttonPanel) { }

        protected override void HookPayoutEvents()
        {
            if (GameCore.CurrentGameMode == GameCore.GameMode.DESKTOP)
                return;
            
            EventsService.HookEvent(Ipub2.PayoutBegin, PayoutBegin);
            EventsService.HookEvent(Ipub2.PayoutEnd, PayoutEnd);
        }

        protected override void UnHookPayoutEvents()
        {
            if (GameCore.CurrentGameMode == GameCore.GameMode.DESKTOP)
                return;
            
            // Passes the same handler method groups used when hooking so that the subscriptions
            // are removed.
            EventsService.UnHookEvent(Ipub2.PayoutBegin, PayoutBegin);
            EventsService.UnHookEvent(Ipub2.PayoutEnd, PayoutEnd);
        }
    }
}
