/*
 * Holds the tunable and server-derived numbers for the two-stage heist and tracks progress through
 * it. ParseData must run first. It builds the parser, stores MaxWin, and overwrites the timer
 * durations and gear tap counts with server data, while the wheel tap counts keep their editor or
 * default values. Stage 2 walks through the gears by reading Stage2GearBoxTaps, calling
 * GearChangeCompleted and checking Stage2FinalGear. The final cash is recorded with SetFinalWin,
 * and GetStarsWon and PercentageWon read it.
 */
namespace HF11
{
    using System;
    using Core.Common.Attributes.Heist;
    using Core.Interfaces.Heist;
    using HeistReaders.Heists;

    public class HF11Model : IHeistModel
    {
        [Editable(Value = "30", Min = "1", Max = "260", Description = "S1: Duration of timer (seconds)")]
        public float Stage1Duration { get; set; } = 30;

        [Editable(Value = "30", Min = "1", Max = "999", Description = "S1: Duration of cash timer (seconds)")]
        public float Stage1CashReductionDuration { get; set; } = 30;

        [Editable(Value = "20", Min = "1", Max = "999", Description = "S1: Taps required for wheel 1")]
        public int Stage1WheelTaps1 { get; set; } = 20;

        [Editable(Value = "20", Min = "1", Max = "999", Description = "S1: Taps required for wheel 2")]
        public int Stage1WheelTaps2 { get; set; } = 20;

        [Editable(Value = "20", Min = "1", Max = "999", Description = "S1: Taps required for wheel 3")]
        public int Stage1WheelTaps3 { get; set; } = 20;

        [Editable(Value = "20", Min = "1", Max = "999", Description = "S1: Taps required for wheel 4")]
        public int Stage1WheelTaps4 { get; set; } = 20;

        [Editable(Value = "20", Min = "1", Max = "999", Description = "S2: Taps required for gear 1")]
        public int Stage1GearTaps1 { get; set; } = 20;

        [Editable(Value = "25", Min = "1", Max = "999", Description = "S2: Taps required for gear 2")]
        public int Stage1GearTaps2 { get; set; } = 25;

        [Editable(Value = "30", Min = "1", Max = "999", Description = "S2: Taps required for gear 3")]
        public int Stage1GearTaps3 { get; set; } = 30;

        [Editable(Value = "40", Min = "1", Max = "999", Description = "S2: Taps required for gear 4")]
        public int Stage1GearTaps4 { get; set; } = 40;

        [HeistTutorial]
        public bool TutorialActive { get; set; } = true;
        /// <summary>
        /// Parsed server data, null until ParseData runs. GetStarsWon, Stage2FinalGear and
        /// Stage2GearBoxTaps past the fourth gear all read it.
        /// </summary>
        private Hf11F1Parser _Model;
        /// <summary>
        /// Zero-based index of the current gear; only GearChangeCompleted advances it.
        /// </summary>
        private int _GearIndex;

        public long CurrentWin { get; private set; }

        public long MaxWin { get; private set; }

        public double PercentageWon
        {
            // Fraction of the maximum won: CurrentWin 250 with MaxWin 1000 gives 0.25. A MaxWin of
            // 0 gives NaN or infinity from the double division rather than an exception.
            get { return (double) CurrentWin / (double) MaxWin; }
        }

        /// <summary>
        /// The star rating comes from the parser, based on the recorded final win.
        /// </summary>
        public long GetStarsWon()
        {
            return this._Model.StarsWon(this.CurrentWin);
        }

        public void ParseData(string serverString, long maxWin)
        {
            this._Model = new Hf11F1Parser();
            this._Model.Read(serverString, maxWin);

            this.MaxWin = maxWin;

            this.Stage1Duration = (float) this._Model.Stage1Timer;
            this.Stage1CashReductionDuration = (float) this._Model.Stage1ExtraTimer;

            // Only the first four accelerator entries are copied into the editable gear
            // properties, and the switch skips any later entries, which Stage2GearBoxTaps reads
            // directly. If the server sends fewer than four, the remaining gear properties keep
            // their defaults.
            for (var i = 0; i < this._Model.AcceleratorTaps.Count; i++)
            {
                var t = this._Model.AcceleratorTaps[i];
                switch (i)
                {
                    case 0:
                        this.Stage1GearTaps1 = t;
                        break;

                    case 1:
                        this.Stage1GearTaps2 = t;
                        break;
                    case 2:
                        this.Stage1GearTaps3 = t;
                        break;
                    case 3:
                        this.Stage1GearTaps4 = t;
                        break;
                }
            }
        }

        /// <summary>
        /// Maps a zero-based wheel index from 0 to 3 onto its tap count; any other index throws
        /// NotSupportedException.
        /// </summary>
        public int GetWheelTaps(int wheelIndex)
        {
            switch (wheelIndex)
            {
                case 0:
                    return this.Stage1WheelTaps1;

                case 1:
                    return this.Stage1WheelTaps2;

                case 2:
                    return this.Stage1WheelTaps3;

                case 3:
                    return this.Stage1WheelTaps4;

                default:
                    throw new NotSupportedException($"{wheelIndex} is out of range of the 4 wheels");
            }
        }

        public bool Stage1CashReductionStarted { get; private set; }

        /// <summary>
        /// Only sets a flag, which nothing in this model clears.
        /// </summary>
        public void Stage1TimerRanOut()
        {
            this.Stage1CashReductionStarted = true;
        }

        public bool IsStage1Failed { get; private set; }

        public void Stage1Failed()
        {
            this.IsStage1Failed = true;
        }

        /// <summary>
        /// Returns the taps for the current gear. Indexes 0 to 3 use the editable properties, which
        /// ParseData overwrote where the server supplied values. Higher indexes read the parser's
        /// list directly, which throws ArgumentOutOfRangeException once the index reaches the
        /// list's count.
        /// </summary>
        public int Stage2GearBoxTaps()
        {
            switch (this._GearIndex)
            {
                case 0:
                    return this.Stage1GearTaps1;

                case 1:
                    return this.Stage1GearTaps2;

                case 2:
                    return this.Stage1GearTaps3;

                case 3:
                    return this.Stage1GearTaps4;

                default:
                    return this._Model.AcceleratorTaps[this._GearIndex];
            }
        }

        public void GearChangeCompleted()
        {
            this._GearIndex++;
        }

        /// <summary>
        /// True once the index has passed the last accelerator entry: with four entries, the fourth
        /// GearChangeCompleted moves the index to 4 and this returns true.
        /// </summary>
        public bool Stage2FinalGear()
        {
            return this._GearIndex >= this._Model.AcceleratorTaps.Count;
        }

        public void SetFinalWin(long finalWin)
        {
            this.CurrentWin = finalWin;
        }
    }
}
