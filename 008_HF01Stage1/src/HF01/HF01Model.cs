/*
 * Runs the post office parcel game across up to five stages. ParseData reads the server string
 * through Hf01PostOfficeParser, resets the counters and replaces the editable per-stage parcel
 * counts with the sizes of the parsed highlight lists. For each round, SequenceStarted clears the
 * success flag, GetSequence returns the current stage's parcels, SequenceComplete records the
 * result and EndOfSequence moves to the next stage only after a success. Every member except the
 * tutorial and editable properties reads _StatsModel, so ParseData must run first.
 */
using System;
using Core.Common.Attributes.Heist;
using Core.Interfaces.Heist;
using HeistReaders.Heists;
using System.Collections.Generic;
using System.Linq;

namespace HF01
{
    public class HF01Model : IHeistModel
    {
        private Hf01PostOfficeParser _StatsModel;
        private int _SequenceIndex;
        private int[] _TutorialSequence;

        public long CurrentWin { get; private set; }
        public long MaxWin { get; private set; }
        /// <summary>
        /// The division is done in double, so a MaxWin of zero gives NaN or infinity instead of
        /// throwing.
        /// </summary>
        public double PercentageWon => CurrentWin / (double)MaxWin;
        public long ParcelValue => _StatsModel.WinPerSuccess;
        public int CurrentAttempts { get; private set; }
        public int MaxAttempts => _StatsModel.Attempts;
        public bool SequenceSuccessful { get; private set; }

        [EditableAttribute(Value = "0.75", Min = "0", Max = "10", Description = "Seconds highlighting selected Parcel.")]
        public float HighlightSeconds { get; set; } = 0.75f;

        [EditableAttribute(Value = "4", Min = "1", Max = "4", Description = "Parcels for first stage.")]
        public int Stage1ParcelCount { get; set; } = 4;

        [EditableAttribute(Value = "5", Min = "1", Max = "5", Description = "Parcels for second stage.")]
        public int Stage2ParcelCount { get; set; } = 5;

        [EditableAttribute(Value = "6", Min = "1", Max = "6", Description = "Parcels for third stage.")]
        public int Stage3ParcelCount { get; set; } = 6;

        [EditableAttribute(Value = "7", Min = "1", Max = "7", Description = "Parcels for forth stage.")]
        public int Stage4ParcelCount { get; set; } = 7;

        [EditableAttribute(Value = "8", Min = "1", Max = "8", Description = "Parcels for fifth stage.")]
        public int Stage5ParcelCount { get; set; } = 8;

        [HeistTutorial]
        public bool TutorialActive { get; set; } = true;

        public long GetStarsWon()
        {
            return _StatsModel.StarsWon(CurrentWin);
        }

        public void ParseData(string serverString, long maxWin)
        {
            _StatsModel = new Hf01PostOfficeParser();
            _StatsModel.Read(serverString, maxWin);

            MaxWin = maxWin;
            _SequenceIndex = 0;
            CurrentAttempts = 0;

            // A missing stage count counts as zero, but stage 1 is still read from list 0, so at
            // least one highlight list must exist.
            int stages = _StatsModel.Stages ?? 0;

            // These assignments replace the editable defaults, and stages beyond the parsed count
            // get zero.
            Stage1ParcelCount = _StatsModel.ParcelsToHighlight[0].Count;
            Stage2ParcelCount = stages > 1 ? _StatsModel.ParcelsToHighlight[1].Count : 0;
            Stage3ParcelCount = stages > 2 ? _StatsModel.ParcelsToHighlight[2].Count : 0;
            Stage4ParcelCount = stages > 3 ? _StatsModel.ParcelsToHighlight[3].Count : 0;
            Stage5ParcelCount = stages > 4 ? _StatsModel.ParcelsToHighlight[4].Count : 0;

            // The tutorial sequence is fixed and does not depend on server data.
            _TutorialSequence = new[] { 0, 1, 5 };
        }

        public int[] GetTutorialSequence()
        {
            return _TutorialSequence;
        }

        public int[] GetSequence()
        {
            // Stage Parcels
            IEnumerable<int> stageParcels = _StatsModel.ParcelsToHighlight[_SequenceIndex];
            int[] ar = stageParcels.ToArray();

            // What parcels should have been highlighted (Stage Parcels)
            int count = 0;

            // An index outside 0–4 matches no case, so count stays 0.
            switch (_SequenceIndex)
            {
                case 0:
                    count = Math.Min(Stage1ParcelCount, ar.Length);
                    break;
                case 1:
                    count = Math.Min(Stage2ParcelCount, ar.Length);
                    break;
                case 2:
                    count = Math.Min(Stage3ParcelCount, ar.Length);
                    break;
                case 3:
                    count = Math.Min(Stage4ParcelCount, ar.Length);
                    break;
                case 4:
                    count = Math.Min(Stage5ParcelCount, ar.Length);
                    break;
            }

            List<int> parcels = new List<int>();

            // Only count - 1 leading parcels are copied because the final slot always takes the
            // stage list's last element. For example, with ar = [3,7,2,9,4] and count 3 the result
            // is [3,7,4]. With count 0 or 1 the result is just [4].
            for (int iter = 0; iter < count - 1; iter++) parcels.Add(ar[iter]);

            // Add the last ID
            parcels.Add(ar.Last());

            return parcels.ToArray();
        }

        public void SequenceStarted()
        {
            SequenceSuccessful = false;
        }

        public void SequenceComplete(bool success)
        {
            SequenceSuccessful = success;

            if (SequenceSuccessful)
            {
                CurrentWin += ParcelValue;
            }

            // Attempts rise on success and on failure, and the clamp keeps them at MaxAttempts.
            CurrentAttempts++;

            if (CurrentAttempts > MaxAttempts)
            {
                CurrentAttempts = MaxAttempts;
            }
        }

        public void EndOfSequence()
        {
            // Ignore fail case
            if (!SequenceSuccessful)
            {
                // On failure the index stays put, so the next GetSequence replays the same stage.
                return;
            }

            // Sequence complete
            _SequenceIndex++;
        }
    }
}
