/*
 * Decides whether to show an 'Insert Credit' message, a 'Change Stake' message or neither, from
 * the latest credit, the selected stake, the list of stakes and whether the game is idle. Each
 * idle, credit or stake event updates the stored state and calls Reevaluate, which picks one
 * outcome. The chosen message's sprites are built lazily from the theme and the other message is
 * hidden. Every outcome that shows or hides triggers a matching event, and a new game round always
 * hides both messages. Nothing is shown until the first such event arrives.
 */
using Kraken.Core.Events;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.GameLogic;
using Kraken.Core.Platform;
using static Kraken.Core.SlotTemplate.Events.DefinedTemplateEvents;
using System;
using System.Linq;

namespace Kraken.Core.SlotTemplate.CreditStakeMessage
{
    public sealed class CreditStakeMessage : GameObject
    {
        //Theme for the messages
        private readonly CreditStakeTheme _Theme;

        //All available stakes
        private readonly Currency[] _AvailableStakes;
        //The current credit
        private Currency _Credit;
        //The current stake
        private Currency _Stake;

        //The 'change stake' background
        private Sprite _ChangeStakeBackground = null;
        //The 'change stake' text
        private TextPrinter _ChangeStakeText = null;
        //The container for the 'change stake' text
        private Layout.Container _ChangeStakeTextContainer = null;


        //The 'insert credit' background
        private Sprite _InsertCreditBackground = null;
        //The 'insert credit' text
        private TextPrinter _InsertCreditText = null;
        //The container for the 'insert credit' text
        private Layout.Container _InsertCreditTextContainer = null;

        //Whether the game is in idle or not
        private bool _InIdle = false;

        //Returns the lowest stake available.
        private Currency LowestStake
        {
            // Scans all stakes for the minimum; the stakes array must be non-empty, since First
            // throws on an empty sequence.
            get
            {
                Currency lowestStake = _AvailableStakes.First();
                foreach (Currency stake in _AvailableStakes)
                    if (stake < lowestStake)
                        lowestStake = stake;
                return lowestStake;
            }
        }

        public CreditStakeMessage(CreditStakeTheme theme, Currency[] stakes, Currency credit, Currency stake) : base(false, true)
        {
            _AvailableStakes = stakes;
            _Credit = credit;
            _Stake = stake;
            _Theme = theme;

            EventsService.HookEvent(IdleEvents.IdleStateEntered, IdleStateEntered);
            EventsService.HookEvent(IdleEvents.IdleStateExitted, IdleStateExited);
            EventsService.HookEvent(Defined.Pal.OnCreditChange, CreditChange);
            EventsService.HookEvent(StakeEvents.StakeChangedTo, StakeChange);
            EventsService.HookEvent(SlotEvents.GameRoundStarted, GameRoundStarted);
        }

        private void IdleStateEntered(object data)
        {
            _InIdle = true;
            // Re-runs the decision with the stored credit and stake, so entering idle can reveal a
            // message that was held back while playing.
            Reevaluate(_Credit, _Stake);
        }

        private void IdleStateExited(object data)
        {
            _InIdle = false;
            Reevaluate(_Credit, _Stake);
        }

        private void CreditChange(object data)
        {
            _Credit = (Currency)data;
            Reevaluate(_Credit, _Stake);
        }

        private void StakeChange(object data)
        {
            _Stake = (Currency)data;
            Reevaluate(_Credit, _Stake);
        }

        private void Reevaluate(Currency credit, Currency stake)
        {
            //If the stake is 0, it has not registered correctly or not been set by OK
            //Early Exit
            if (stake == (Currency)0) return;

            if (!_InIdle) //Is not in idle, early exit
            {
                HideMessage();
                return;
            }

            // Example with stakes 0.20, 0.50 and 1.00 and a selected stake of 0.50: credit 0.10 is
            // below the lowest stake and shows Insert Credit. Credit 0.30 passes this check but
            // fails the next one and shows Change Stake. Credit 0.60 falls through to HideMessage.
            if (credit < LowestStake) //No insertable stakes
            {
                ShowInsertCredit();
                return;
            }

            if (credit < stake) //Has insertable stakes but not the one selected
            {
                ShowChangeStake();
                return;
            }

            HideMessage();
        }

        private void GameRoundStarted(object data)
        {
            // Hides whatever the idle state is; the stored credit and stake are kept for the next
            // reevaluation.
            HideMessage();
        }

        private void ShowInsertCredit()
        {
            // Sprites are built on first use and then reused; later calls only toggle visibility.
            if (_InsertCreditBackground == null || _InsertCreditText == null)
            {
                _InsertCreditBackground = _Theme.InsertCreditBackground();
                _InsertCreditText = _Theme.InsertCreditText(out _InsertCreditTextContainer);
            }

            if (_ChangeStakeBackground != null) _ChangeStakeBackground.Visible = false;
            if (_ChangeStakeText != null) _ChangeStakeText.Visible = false;

            _InsertCreditBackground.Visible = true;
            // Without text printers the theme returns no printer, so only the background sprite is
            // shown.
            if (_Theme.UseTextPrinters)
            {
                _InsertCreditText.Visible = true;
                _InsertCreditText.Text = "Insert Credit";
            }
            // Fires on every call that reaches this point, including repeated events that leave
            // the message unchanged.
            EventsService.TriggerEvent(CreditStakeEvents.CreditRequired);
        }

        private void ShowChangeStake()
        {
            if (_ChangeStakeBackground == null || _ChangeStakeText == null)
            {
                _ChangeStakeBackground = _Theme.ChangeStakeBackground();
                _ChangeStakeText = _Theme.ChangeStakeText(out _ChangeStakeTextContainer);
            }

            if (_InsertCreditBackground != null) _InsertCreditBackground.Visible = false;
            if (_InsertCreditText != null) _InsertCreditText.Visible = false;

            _ChangeStakeBackground.Visible = true;
            if (_Theme.UseTextPrinters)
            {
                _ChangeStakeText.Visible = true;
                _ChangeStakeText.Text = "Change Stake";
            }
            EventsService.TriggerEvent(CreditStakeEvents.StakeChangedRequired);
        }

        private void HideMessage()
        {
            if (_InsertCreditBackground != null) _InsertCreditBackground.Visible = false;
            if (_InsertCreditText != null) _InsertCreditText.Visible = false;

            if (_ChangeStakeBackground != null) _ChangeStakeBackground.Visible = false;
            if (_ChangeStakeText != null) _ChangeStakeText.Visible = false;

            // Fired even when no message was visible, so listeners get it on every non-idle
            // reevaluation, every game round start and every sufficient-credit outcome.
            EventsService.TriggerEvent(CreditStakeEvents.CreditStakeHidden);
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }

        public override void Dispose()
        {
            base.Dispose();
            EventsService.UnHookEvent(IdleEvents.IdleStateEntered, IdleStateEntered);
            EventsService.UnHookEvent(IdleEvents.IdleStateExitted, IdleStateExited);
            EventsService.UnHookEvent(Defined.Pal.OnCreditChange, CreditChange);
            EventsService.UnHookEvent(StakeEvents.StakeChangedTo, StakeChange);
            EventsService.UnHookEvent(SlotEvents.GameRoundStarted, GameRoundStarted);
        }
    }
}
