/*
 * Holds the tunable settings and the live cash state for the three-stage heist, built from the
 * server's model string. ParseData must run first: it creates the parser that GetStarsWon and both
 * miss methods delegate to, and it starts CurrentWin at MaxWin. It also overwrites the stage 2
 * duration, the stage 2 press count and both stages' attempt limits with server values. Stage 1
 * and stage 3 misses subtract parser-priced losses from CurrentWin, while failing stage 2 zeroes
 * it outright.
 */
using Core.Common.Attributes.Heist;
using Core.Interfaces.Heist;

using HeistReaders.Heists;

namespace HF09
{
    public class HF09Model : IHeistModel
    {
        /// <summary>
        /// Server data parser; it is null until ParseData runs, so every method that calls through
        /// it needs ParseData first.
        /// </summary>
        private Hf09RathausParser _Model;

        [Editable(Value = "2", Min = "0.1", Max = "10", Description = "(S1) seconds, helicopter switches")]
        public float Stage1MoveDelay { get; set; } = 2;

        [Editable(Value = "280", Min = "1", Max = "9999", Description = "(S1) Speed of the helicopter")]
        public float Stage1HelicopterSpeed { get; set; } = 280;

        [Editable(Value = "100", Min = "1", Max = "999", Description = "(S1) Min move distance, helicopter")]
        public float Stage1MinMoveRange { get; set; } = 100;

        [Editable(Value = "150", Min = "1", Max = "999", Description = "(S1) Max move distance, helicopter")]
        public float Stage1MaxMoveRange { get; set; } = 150;

        [Editable(Value = "0.2", Min = "0.05", Max = "0.95", Description = "(S1) 0=>1 win threshold")]
        public float Stage1WinThreshold { get; set; } = 0.2f;
        
        [Editable(Value = "0.1", Min = "0", Max = "10", Description = "(S1) Win condition lingers (seconds)")]
        public float Stage1WinHangSeconds { get; set; } = 0.1f;

        /// <summary>
        /// This default is replaced by the parser's PullStrength in ParseData.
        /// </summary>
        [Editable(Value = "60", Min = "1", Max = "300", Description = "(S2) Presses required")]
        public int Stage2HelicopterPresses { get; set; } = 60;

        /// <summary>
        /// This default is replaced by the parser's EscapeTime, cast to float, in ParseData.
        /// </summary>
        [Editable(Value = "10", Min = "1", Max = "240", Description = "(S2) duration (Seconds)")]
        public float Stage2DurationSeconds { get; set; } = 10;

        [Editable(Value = "10", Min = "1", Max = "99", Description = "(S2) Helicopter taps")]
        public int Stage2TutorialTaps { get; set; } = 10;
        
        [Editable(Value = "2", Min = "1", Max = "999", Description = "(S3) Delay before moving (seconds)")]
        public float Stage3MoveDelay { get; set; } = 2;
        
        [Editable(Value = "280", Min = "1", Max = "999", Description = "(S3) Speed of the helicopter")]
        public float Stage3MoveSpeed { get; set; } = 280;

        [Editable(Value = "100", Min = "1", Max = "9999", Description = "(S3) Min move distance, helicopter")]
        public int Stage3MinMoveDistance { get; set; } = 100;
        [Editable(Value = "150", Min = "1", Max = "9999", Description = "(S3) Max move distance, helicopter")]
        public int Stage3MaxMoveDistance { get; set; } = 150;
        [Editable(Value = "13", Min = "1", Max = "200", Description = "(S3) Win tolerance from plinth center")]
        public float Stage3WinTolerance { get; set; } = 13;
        [Editable(Value = "0.1", Min = "0", Max = "10", Description = "(S3) Win condition lingers (seconds)")]
        public float Stage3WinHangSeconds { get; set; } = 0.1f;

        [Editable(Value = "25", Min = "1", Max = "200", Description = "(S3T) Win tolerance from plinth center")]
        public float Stage3TutorialSuccessTolerance { get; set; } = 25;

        /// <summary>
        /// HF09Scenario.GetTutorialConfirmState reads this and returns null when it is false.
        /// </summary>
        [HeistTutorial]
        public bool TutorialActive { get; set; } = true;
        
        public long CurrentWin { get; private set; }

        public long MaxWin { get; private set; }

        /// <summary>
        /// Share of the maximum still held: CurrentWin 750 of MaxWin 1000 gives 0.75. With MaxWin
        /// zero, CurrentWin is also zero, and the double division yields NaN.
        /// </summary>
        public double PercentageWon => (double) CurrentWin / MaxWin;

        public long GetStarsWon()
        {
            return _Model.StarsWon(CurrentWin);
        }

        // Nothing fancy here... Just Get the model XML going.
        public void ParseData(string serverString, long maxWin)
        {
            _Model = new Hf09RathausParser();
            _Model.Read(serverString, maxWin);

            // Play starts with the full maximum win, and the miss methods can only reduce it.
            MaxWin = CurrentWin = maxWin;

            // Stage 1 and stage 3 both take their attempt limit from the same HookAttempts value,
            // and both counters restart at zero.
            Stage1MaxAttempts = _Model.HookAttempts;
            Stage1CurrentAttempts = 0;

            Stage2DurationSeconds = (float)_Model.EscapeTime;
            Stage2HelicopterPresses = _Model.PullStrength;

            Stage3MaxAttempts = _Model.HookAttempts;
            Stage3CurrentAttempts = 0;

            IsStage2Failed = false;
        }

        #region Stage1

        public int Stage1CurrentAttempts { get; private set; }
        public int Stage1MaxAttempts { get; private set; }

        /// <summary>
        /// Counts one hook attempt, clamped so the counter never passes the limit: with a limit of
        /// 3 and a count of 3, the increment to 4 is pulled back to 3.
        /// </summary>
        public void Stage1HookAttempt()
        {
            Stage1CurrentAttempts++;

            if (Stage1CurrentAttempts > Stage1MaxAttempts)
            {
                Stage1CurrentAttempts = Stage1MaxAttempts;
            }
        }

        /// <summary>
        /// Asks the parser for the loss at the current cash, deducts it and returns the amount to
        /// the caller.
        /// </summary>
        public long Stage1HookMissed()
        {
            var hookLossAmount = _Model.CashLossPerHookHit(CurrentWin);
            CurrentWin -= hookLossAmount;

            return hookLossAmount;
        }

        #endregion

        #region Stage2

        public bool IsStage2Failed { get; private set; }

        /// <summary>
        /// Sets the flag that HF09Scenario.GetCurrentStage checks to skip stage 3, and drops the
        /// win to zero.
        /// </summary>
        public void FailStage2()
        {
            IsStage2Failed = true;
            CurrentWin = 0;
        }

        #endregion

        #region Stage3

        public int Stage3MaxAttempts { get; private set; }
        public int Stage3CurrentAttempts { get; private set; }

        /// <summary>
        /// Same clamped counting as Stage1HookAttempt, checked against the stage 3 limit.
        /// </summary>
        public void Stage3StatueAttempt()
        {
            Stage3CurrentAttempts++;

            if (Stage3CurrentAttempts > Stage3MaxAttempts)
            {
                Stage3CurrentAttempts = Stage3MaxAttempts;
            }
        }

        /// <summary>
        /// Works like Stage1HookMissed, but the loss is the parser's per-drop loss.
        /// </summary>
        public long Stage3StatueMissed()
        {
            var s3HookLossAmount = _Model.CashLossPerDrop(CurrentWin);
            CurrentWin -= s3HookLossAmount;

            return s3HookLossAmount;
        }

        #endregion
    }
}
