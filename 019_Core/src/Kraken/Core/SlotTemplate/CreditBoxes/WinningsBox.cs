/*
 * Shows a running total of wins that counts up on screen. Each win-display start adds that win to
 * a target total and asks the value counter to animate toward it, a skip cancels the counter, and
 * the start of a game round zeroes the total and the display. The counter drives the text printer
 * it was given, formatted for the active currency type, while Clean writes the zero text directly
 * in GBP. All four event hooks are removed in Dispose.
 */
using Kraken.Core.Events;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.GameLogic;
using Kraken.Core.Platform;
using System;

namespace Kraken.Core.SlotTemplate.CreditBoxes
{
    using static Events.DefinedTemplateEvents;

    using Utils;

    using WinDisplay;

    /// <summary>
    /// The Winnings box displays current total winnings on the screen.
    /// </summary>
    public class WinningsBox : GameObject
    {
        protected virtual Currency Winnings { get { return _Winnings; } }

        protected readonly TextPrinter _TextDisplay;
        protected TimeSpan _DefaultCountUpTime;

        protected bool _CountingStarted;

        /// <summary>
        /// Sum of all wins added this round; each count-up animates toward this total rather than
        /// toward the single win.
        /// </summary>
        Currency _TotalToCountTo;

        private Currency _Winnings;

        private readonly ValueCounter _ValueCounter;
        /// <summary>
        /// The Winnings box displays current total winnings on the screen.
        /// </summary>
        /// <param name="textDisplay">the textprinter.</param>
        /// <param name="defaultCountUpTime">the time you want it to take1.</param>
        public WinningsBox(TextPrinter textDisplay, TimeSpan defaultCountUpTime) : base(false, false)
        {
            _TextDisplay = textDisplay;
            _DefaultCountUpTime = defaultCountUpTime;
            _ValueCounter = new ValueCounter(_TextDisplay, GameCore.GetActiveCurrencyType());

            EventsService.HookEvent(WinEvents.WinDisplayStart, OnWinDisplayStart);
            EventsService.HookEvent(WinEvents.WinDisplayFinished, WinsSuccessfullyFinished);
            EventsService.HookEvent(WinEvents.WinDisplaySkipped, Skipped);
            EventsService.HookEvent(SlotEvents.GameRoundStarted, Clean);
        }

        protected virtual void Clean(object obj)
        {
            _TotalToCountTo = (Currency)0;
            _Winnings = (Currency)0;
            _TextDisplay.Text = _Winnings.ToString(Currency.SupportedRegion.GBP);
            _CountingStarted = false;
            // Stops any running count-up, then sets the counter to zero with no animation so its
            // state matches the reset total.
            _ValueCounter.Cancel(false);
            _ValueCounter.CountToValue((Currency)0, TimeSpan.Zero);
        }

        protected virtual void OnWinDisplayStart(object obj)
        {
            if (!_CountingStarted)
            {
                _CountingStarted = true;
            }

            WinDispatched win = (WinDispatched)obj;

            TimeSpan winTimespan = win.WinDuration;
            // A negative WinDuration means use the default, but zero is kept. So a WinDuration of
            // 0 jumps at once, while -1 s with a 2 s default counts up over 2 s.
            float countUpTime = winTimespan >= TimeSpan.Zero ? (float)winTimespan.TotalSeconds : (float)_DefaultCountUpTime.TotalSeconds;
            AddWinToShow(win.Win.Value, TimeSpan.FromSeconds(countUpTime));
        }

        public void AddWinToShow(Currency targetValue, TimeSpan duration)
        {
            if (!_CountingStarted) _CountingStarted = true;

            // Example: wins of 1.00 then 0.50 make the counter run toward 1.00 and then 1.50, so
            // the total keeps growing until Clean resets it.
            _TotalToCountTo += targetValue;
            _ValueCounter.CountToValue(_TotalToCountTo, duration);

        }
        
        protected virtual void Skipped(object obj)
        {
            _ValueCounter.Cancel(true);
        }

        protected virtual void WinsSuccessfullyFinished(object obj)
        {
            _CountingStarted = false;
        }
        
        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }


        public override void Dispose()
        {
            EventsService.UnHookEvent(WinEvents.WinDisplayStart, OnWinDisplayStart);
            EventsService.UnHookEvent(WinEvents.WinDisplayFinished, WinsSuccessfullyFinished);
            EventsService.UnHookEvent(WinEvents.WinDisplaySkipped, Skipped);
            EventsService.UnHookEvent(SlotEvents.GameRoundStarted, Clean);
            base.Dispose();
        }
    }
}
