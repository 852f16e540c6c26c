/*
 * Connects BasePayoutListener's payout handling to OGAPI events, treating both the CTI and the WTI
 * trigger and complete pairs as payout begin and end. Hooking and unhooking are both skipped in
 * desktop mode. During a payout it also keeps the Button that the START hardware mapping resolves
 * to, and puts START back on that button when the payout ends.
 */
using Kraken.Core.Events;
using Kraken.Core.Events;
using Ogapi = Kraken.Core.Events.Defined.Ogapi;
using Kraken.Core.GameLogic;
using Kraken.Core.Input;
using Kraken.Core.SlotTemplate.ButtonPanel;
using Kraken.Core.SlotTemplate.HardwareButtons;
using static Kraken.Core.SlotTemplate.HardwareButtons.HardwareMappingExtensions;

namespace Kraken.Core.SlotTemplate.PayoutListener
{
    public class StormPayoutListener : BasePayoutListener
    {
        private Button _StartMappedButton;

        public StormPayoutListener(BaseButtonPanel buttonPanel) : base(buttonPanel) { }

        protected override void HookPayoutEvents()
        {
            if (GameCore.CurrentGameMode == GameCore.GameMode.DESKTOP)
                return;
            
            EventsService.HookEvent(Ogapi.CtiTriggered, PayoutBegin);
            EventsService.HookEvent(Ogapi.CtiComplete, PayoutEnd);

            EventsService.HookEvent(Ogapi.WtiTriggered, PayoutBegin);
            EventsService.HookEvent(Ogapi.WtiComplete, PayoutEnd);
        }

        protected override void UnHookPayoutEvents()
        {
            if (GameCore.CurrentGameMode == GameCore.GameMode.DESKTOP)
                return;
            
            EventsService.UnHookEvent(Ogapi.CtiTriggered, PayoutBegin);
            EventsService.UnHookEvent(Ogapi.CtiComplete, PayoutEnd);

            EventsService.UnHookEvent(Ogapi.WtiTriggered, PayoutBegin);
            EventsService.UnHookEvent(Ogapi.WtiComplete, PayoutEnd);
        }

        protected override void OnPayoutBegin()
        {
            base.OnPayoutBegin();

            // Taken after the base handling has run, and held until OnPayoutEnd restores the START
            // mapping onto it.
            _StartMappedButton = RetrieveHardwareMapping(HardwareButton.START);
        }

        protected override void OnPayoutEnd()
        {
            base.OnPayoutEnd();

            // If no button was found at payout start, there is nothing to restore.
            if(_StartMappedButton == null)
                return;
            
            _StartMappedButton.AddHardwareMapping(HardwareButton.START);
        }
    }
}
