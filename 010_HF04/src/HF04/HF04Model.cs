using System;
using Core.Common.Attributes.Heist;
using Core.Interfaces.Heist;
using HeistReaders.Heists;

namespace HF04
{
    /// <summary>
    /// Model for 'Shop' Heist.
    /// Responsible for: 
    ///     - Providing and manipulate all the data required to play the heist.
    ///     - Allowing tweaking of game values.
    /// </summary>
    public class HF04Model : IHeistModel
    {
        /// <summary>
        /// Null until ParseData runs, so GetStarsWon and CoinCollected must only be called after
        /// it.
        /// </summary>
        private Hf04ShopParser _Model;
        /// <summary>
        /// Zero-based count of coins collected so far; it is passed to the parser as the tap index
        /// before being incremented.
        /// </summary>
        private int _Taps;
        
        /// <summary>
        /// Gets the current win.
        /// </summary>
        public long CurrentWin { get; private set; }

        /// <summary>
        /// Gets the max win.
        /// </summary>
        public long MaxWin { get; private set; }

        /// <summary>
        /// Gets the percentage won.
        /// </summary>
        public double PercentageWon
        {
            // CurrentWin is cast to double first so the division is not truncated to zero: 250 /
            // 1000 gives 0.25. If MaxWin is zero, this gives NaN or infinity rather than throwing.
            get { return (double) CurrentWin / MaxWin; }
        }

        /// <summary>
        /// Parses the data.
        /// </summary>
        /// <param name="serverString">The server string.</param>
        /// <param name="maxWin">The maximum win.</param>
        public void ParseData(string serverString, long maxWin)
        {
            // A fresh parser is created on every call, so parsing again replaces all earlier
            // server data.
            _Model = new Hf04ShopParser();
            _Model.Read(serverString, maxWin);

            MaxWin = maxWin;

            // The server timer overrides the tweakable default of 25 seconds.
            TimerDuration = (float) _Model.Timer;

            // Only the first two entries are used and any extras are ignored. If the list is
            // shorter, the unset door keeps its tweakable value.
            for (var i = 0; i < _Model.TillHits.Count; i++)
            {
                var data = _Model.TillHits[i];
                if (i == 0)
                {
                    HitsToBreakDoor1 = data;
                }
                else if (i == 1)
                {
                    HitsToBreakDoor2 = data;
                }
            }

            // Same rule as the till hits: entries 0 and 1 map to piles 1 and 2, and a missing
            // entry leaves the default.
            for (var i = 0; i < _Model.CashHits.Count; i++)
            {
                var data = _Model.CashHits[i];
                if (i == 0)
                {
                    TapsToCollectPile1 = data;
                }
                else if (i == 1)
                {
                    TapsToCollectPile2 = data;
                }
            }
        }

        /// <summary>
        /// Gets the stars won.
        /// </summary>
        /// <returns></returns>
        public long GetStarsWon()
        {
            return _Model.StarsWon(CurrentWin);
        }

        #region Tweakables
        /// <summary>
        /// Gets or sets till chosen for tutorial.
        /// </summary>
        /// <value>The till number.</value>
        [Editable(Value = "0", Min = "0", Max = "1", Description = "Which till to use in the tutorial (0 - 1)")]
        public int TutorialTill { get; set; }

        /// <summary>
        /// Gets or sets the tutorial door hits.
        /// </summary>
        /// <value>The tutorial door hits.</value>
        [Editable(Value = "3", Min = "1", Max = "1000", Description = "How many hits to break door (Tutorial)")]
        public int TutorialDoorHits { get; set; } = 3;

        /// <summary>
        /// Gets or sets the tutorial collects.
        /// </summary>
        /// <value>The tutorial collects.</value>
        [Editable(Value = "5", Min = "1", Max = "1000", Description = "How many collects per till (Tutorial)")]
        public int TutorialCollects { get; set; } = 5;

        /// <summary>
        /// Gets or sets the duration of the timer.
        /// </summary>
        /// <value>The duration.</value>
        [Editable(Value = "25", Min = "1", Max = "999", Description = "Timer duration (Seconds)")]
        public float TimerDuration { get; set; } = 25;

        /// <summary>
        /// Door 1 hits to break.
        /// </summary>
        [Editable(Value = "30", Min = "1", Max = "999", Description = "S1: Hits to break till door 1")]
        public int HitsToBreakDoor1 { get; set; } = 30;

        /// <summary>
        /// Door 2 hits to break.
        /// </summary>
        [Editable(Value = "30", Min = "1", Max = "999", Description = "S1: Hits to break till door 2")]
        public int HitsToBreakDoor2 { get; set; } = 30;

        /// <summary>
        /// Taps to collect pile 1
        /// </summary>
        [Editable(Value = "50", Min = "1", Max = "999", Description = "S1: Taps to collect pile 1")]
        public int TapsToCollectPile1 { get; set; } = 50;

        /// <summary>
        /// Taps to collect pile 2
        /// </summary>
        [Editable(Value = "50", Min = "1", Max = "999", Description = "S1: Taps to collect pile 2")]
        public int TapsToCollectPile2 { get; set; } = 50;

        /// <summary>
        /// Determines whether tutorial is active.
        /// </summary>
        [HeistTutorial]
        public bool TutorialActive { get; set; } = true;

        /// <summary>
        /// Retrieves hits until door break from door index.
        /// </summary>
        public int GetHitsToBreakDoor(int index)
        {
            // Door indexes are zero-based. Only 0 and 1 exist, matching the two tweakable door
            // values.
            switch (index)
            {
                case 0:
                    return HitsToBreakDoor1;
                case 1:
                    return HitsToBreakDoor2;
                default:
                    throw new ArgumentOutOfRangeException($"{index} is out of range for door hits");
            }
        }

        /// <summary>
        /// Gets the taps for coin pile.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentOutOfRangeException"></exception>
        public int GetTapsForCoinPile(int index)
        {
            // Pile indexes are zero-based. Only 0 and 1 exist.
            switch (index)
            {
                case 0:
                    return TapsToCollectPile1;
                case 1:
                    return TapsToCollectPile2;
                default:
                    throw new ArgumentOutOfRangeException($"{index} is not supported, only range 0-1");
            }
        }

        /// <summary>
        /// Call when coin is collected.
        /// </summary>
        /// <returns></returns>
        public long CoinCollected()
        {
            // The parser receives the total taps across both piles and this tap's zero-based
            // index. With 50 + 50, the first call passes (100, 0) and the last passes (100, 99).
            var cashWon = _Model.GetCashForTap(TapsToCollectPile1 + TapsToCollectPile2, _Taps);
            _Taps++;

            // The cash is accumulated before returning, so PercentageWon and GetStarsWon include
            // this tap.
            CurrentWin += cashWon;
            return cashWon;
        }

        #endregion
    }
}
