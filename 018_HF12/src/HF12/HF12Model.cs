/*
 * Holds the per-round state of a four-stage heist, filled by ParseData from a server string
 * through a parser and then advanced by stage calls. Stages 1 and 3 pay out precomputed cash
 * values in collection order, adding to CurrentWin. Stage 2 counts opened safe locks, flipping
 * dial direction after every attempt and checking rotation against a tolerance. Stage 4 subtracts
 * precomputed ram losses from CurrentWin. ParseData must run before any stage call, and
 * OnStage4Begin before any ram loss is taken.
 */
using Core.Common.Attributes.Heist;
using Core.Common.Helper;
using Core.Interfaces.Heist;
using HeistReaders.Heists;
using System;
using System.Collections.Generic;
using System.Linq;

namespace HF12
{
    public class HF12Model : IHeistModel
    {
        /// <summary>
        /// Seeded from the tick count and handed to the parser whenever the next safe rotation is
        /// chosen.
        /// </summary>
        readonly Random _Random = new Random(Environment.TickCount);
        readonly Hf12CasinoParser _Model = new Hf12CasinoParser();

        #region Model Properties

        #region Win

        public long CurrentWin { get; private set; }
        public long MaxWin { get; private set; }
        /// <summary>
        /// With MaxWin zero this gives Infinity, or NaN when CurrentWin is also zero, since double
        /// division does not throw.
        /// </summary>
        public double PercentageWon => CurrentWin / (double)MaxWin;
        public long GetStarsWon() => _Model.StarsWon(CurrentWin);

        #endregion

        #region Stage 1

        /// <summary>
        /// Cash paid for each stage 1 collection in order; null until ParseData fills it.
        /// </summary>
        long[] _DeskCashValues;
        int _Stage1CollectionsMade;
        public bool Stage1TimeExpired { get; set; }

        public long Stage1ItemCollected()
        {
            // The counter picks the entry and then advances, so the third call returns
            // _DeskCashValues[2] and adds it to CurrentWin.
            var cashWon = _DeskCashValues[_Stage1CollectionsMade++];
            CurrentWin += cashWon;
            return cashWon;
        }

        public bool Stage1AllCollectionsMade()
        {
            return _Stage1CollectionsMade >= _Model.DeskTaps;
        }

        #endregion

        #region Stage 2

        /// <summary>
        /// Both ramp tolerances default to -1, and an editor value of 0 also leaves the ramp off,
        /// since Stage2SafePositionValid uses it only when both are above zero.
        /// </summary>
        [Editable(Value = "0", Description = "S2: Hardest tolerance (Radians)", Min = "0", Max = "3.14")]
        public double Stage2MaxWinTolerance { get; set; } = -1;

        [Editable(Value = "0", Description = "S2: Easiest tolerance (Radians)", Min = "0", Max = "3.14")]
        public double Stage2MinWinTolerance { get; set; } = -1;

        /// <summary>
        /// Hold for X seconds on a sweet stop
        /// </summary>
        [Editable(Value = "1.2", Description = "S2: Hold on sweet stop (secs)", Min = "0.1", Max = "240")]
        public float Stage2HoldSeconds { get; set; } = 1.2f;

        [Editable(Value = "1.2", Min = "0", Max = "260", Description = "S2: Duration a fail takes (seconds)")]
        public float Stage2FailSeconds { get; set; } = 1.2f;

        [Editable(Value = "0.4", Min = "0.01", Max = "3.14", Description = "S2T: Win tolerance (radians)")]
        public double Stage2TutorialTolerance { get; set; } = 0.4;

        [Editable(Value = "1", Min = "-1", Max = "1", Description = "S2T: Direction to turn the dial")]
        public int Stage2TutorialDirection { get; set; } = 1;

        [Editable(Value = "3.14", Min = "0", Max = "6", Description = "S2T: Sweet spot for (radians)")]
        public double Stage2TutorialSweetSpot { get; set; } = 3.14;

        /// <summary>
        /// Direction to turn the safe dial
        /// </summary>
        public int Stage2Direction { get; private set; } = 1;
        public int Stage2CurrentUnlocked { get; private set; } = 0;
        public int Stage2MaxLocks => _Model.SafeSteps;
        public bool IsStage2Completed { get; private set; } = false;
        public bool Stage2TimeExpired { get; set; }

        public Tuple<int, double> Stage2GetNextSafePosition(double currentRotation)
        {
            // The direction goes to the parser as a flag that is true when positive, and it is
            // returned beside the rotation so the caller knows which way to turn.
            var nextPosition = _Model.GetNextSafeRotation(currentRotation, Stage2Direction > 0, _Random);
            return new Tuple<int, double>(Stage2Direction, nextPosition);
        }

        public bool Stage2SafePositionValid(double currentRotation, double targetRotation)
        {
            // Use model tolerance
            var tolerance = _Model.SafeTolerances[Stage2CurrentUnlocked];

            // Use ramped tolerance if set
            if (Stage2MinWinTolerance > 0 && Stage2MaxWinTolerance > 0)
            {
                // Casting to float avoids integer division; with 2 of 4 locks open the
                // interpolation fraction is 0.5.
                tolerance = MathMethods.Lerp((float)Stage2MinWinTolerance, (float)Stage2MaxWinTolerance, (float)Stage2CurrentUnlocked / Stage2MaxLocks);
            }

            // Strict comparison, so a difference exactly equal to the tolerance fails.
            return Math.Abs(targetRotation - currentRotation) < tolerance;
        }

        public void Stage2FailedSafePosition()
        {
            // A failure only reverses the dial direction; the unlocked count is kept.
            Stage2Direction *= -1;
        }

        public void Stage2SuccessAttempt()
        {
            Stage2Direction *= -1;
            Stage2CurrentUnlocked += 1;

            // Completion is reached when the count equals the parser's SafeSteps.
            IsStage2Completed = Stage2CurrentUnlocked >= Stage2MaxLocks;
        }

        public bool Stage2TutorialSafePositionValid(double currentRotation, double targetRotation)
        {
            return Math.Abs(targetRotation - currentRotation) < Stage2TutorialTolerance;
        }

        #endregion

        #region Stage 3

        long[] _SafeCashValues;
        int _Stage3CollectionsMade;

        public long Stage3ItemCollected()
        {
            // Works like Stage1ItemCollected, but over the safe cash values counted against
            // SafeTaps.
            var cashWon = _SafeCashValues[_Stage3CollectionsMade++];
            CurrentWin += cashWon;
            return cashWon;
        }

        public bool Stage3AllCollectionsMade()
        {
            return _Stage3CollectionsMade >= _Model.SafeTaps;
        }

        #endregion

        #region Stage 4 

        long[] _CopRamLosses;
        public int RamsAttempted { get; private set; }
        public int SuccessfulRams { get; private set; }
        public int TotalRamsToAttempt => _Model.CopRamAttempts;
        public IReadOnlyList<double> RamDurations => _Model.CopRamDurations;
        public IReadOnlyList<float> AccelerateAmounts => _Model.AccelerateAmounts;

        [Editable(Value = "0.35", Min = "0.01", Max = "999", Description = "S4: Acceleration is applied (Seconds)")]
        public float AccelerateDuration { get; set; } = 0.35f;

        [Editable(Value = "0.3", Min = "0", Max = "1", Description = "S4: Ram safe zone (Percentage)")]
        public float RamSuccessThreshold { get; set; } = 0.3f;

        [Editable(Value = "2", Min = "0.1", Max = "999", Description = "S4: Wait between rams (Seconds)")]
        public float RamWaitTime { get; set; } = 2;

        /// <summary>
        /// The tutorial uses the first acceleration and ram duration entries.
        /// </summary>
        public float TutorialAcceleration => AccelerateAmounts[0];

        public TimeSpan TutorialRamDuration => TimeSpan.FromSeconds(RamDurations[0]);

        public void OnStage4Begin()
        {
            // Losses are computed from the win held when stage 4 starts, one per ram to attempt,
            // so this must run after stage 3 collections and before OnRamOccured.
            _CopRamLosses = Hf12CasinoParser.GetRamCashLosses(CurrentWin, TotalRamsToAttempt).ToArray();
        }

        /// <summary>
        /// Indexed by attempts made so far, so calling IncrementRamAttempts before or after this
        /// changes which duration is returned.
        /// </summary>
        public double GetRamDuration() => RamDurations[RamsAttempted];

        public void IncrementRamAttempts()
        {
            RamsAttempted += 1;
        }

        public long OnRamOccured()
        {
            // Losses are consumed per successful ram rather than per attempt, and clamped so
            // CurrentWin never drops below zero: with 500 held and a loss of 800, only 500 is
            // taken and returned.
            var ramLoss = _CopRamLosses[SuccessfulRams++];
            if (CurrentWin - ramLoss < 0)
            {
                ramLoss = CurrentWin;
            }

            CurrentWin -= ramLoss;
            return ramLoss;
        }
        #endregion
        #endregion

        public void ParseData(string serverString, long maxWin)
        {
            // The parser is read first because every array and override below is taken from it.
            _Model.Read(serverString, maxWin);

            MaxWin = maxWin;
            _DeskCashValues = _Model.DeskCash.ToArray();
            _SafeCashValues = _Model.SafeCash.ToArray();

            // These replace the editable defaults of 0.3 and 2 with the parsed values.
            RamSuccessThreshold = _Model.RamSuccessThreshold;
            RamWaitTime = _Model.RamInterval;
        }

        #region Stage 1-3

        [Editable(Value = "90", Min = "1", Max = "9999", Description = "S1-3 Timer duration (Seconds)")]
        public int Timer { get; set; } = 90;

        [Editable(Value = "80", Min = "1", Max = "9999", Description = "S1 S3 Item hitbox min width (Pixels)")]
        public float MinHitBoxWidth { get; set; } = 80;

        [Editable(Value = "80", Min = "1", Max = "9999", Description = "S1 S3 Item hitbox min height (Pixels)")]
        public float MinHitBoxHeight { get; set; } = 80;

        #endregion

        [HeistTutorial]
        public bool TutorialActive { get; set; } = true;
    }
}
