using System;
using System.Collections.Generic;

using Core.Data.Server.FreeCredit;
using Core.Interfaces.UI.CreditWheel.Components;

namespace CreditWheel.Data
{
    /// <summary>
    /// Model holding a credit wheel's data
    /// </summary>
    public sealed class CreditWheelModel : ICreditWheelModel
    {
        #region Fields

        /// <summary>
        /// Allocated random instance for the fields of the class
        /// </summary>
        private static readonly Random _Rng = new Random();

        #endregion /Fields

        #region ICreditWheelModel Members

        /// <summary>
        /// Gets list of all segments across all rings on the wheel
        /// </summary>
        public List<List<WheelSegmentData>> SegmentData { get; private set; }

        /// <summary>
        /// Gets the free credit base credit amount
        /// </summary>
        public long BaseValue { get; private set; }

        /// <summary>
        /// Gets the multiplier for wheel winnings
        /// </summary>
        public long TargetMultiplier { get; private set; }

        /// <summary>
        /// Gets the total free credits won from the wheel spin
        /// </summary>
        public long TotalWon { get; private set; }

        /// <summary>
        /// Gets the list of selected target segment ID's for each ring on the wheel
        /// </summary>
        public List<int> TargetSegments { get; private set; }

        #endregion /ICreditWheelModel Members

        #region Public Methods

        /// <summary>
        /// Sets the data for a credit wheel instance
        /// </summary>
        /// <param name="segmentData">List of all segement data on the wheel</param>
        /// <param name="baseValue">Base credit value for the wheel</param>
        public void SetData(List<List<WheelSegmentData>> segmentData, long baseValue)
        {
            SegmentData = segmentData;
            BaseValue = baseValue;
        }

        /// <summary>
        /// Sets the wheel winnings
        /// </summary>
        /// <param name="multiplier">The wheel won multiplier</param>
        public void SetWinnings(long multiplier)
        {
            TargetMultiplier = multiplier;
            TotalWon = multiplier * BaseValue;
        }

        /// <summary>
        /// Calculates segments on each ring with the target multiplier to land on
        /// </summary>
        public void CalculateTargetSegments()
        {
            var found = new List<int>();
            for (int index = 0; index < SegmentData.Count; index++)
            {
                int target = GetSegmentIndex(WheelSegmentType.MULTIPLIER, TargetMultiplier, index);
                if (target >= 0)
                {
                    found.Add(target);
                    break;
                }

                found.Add(GetSegmentIndex(WheelSegmentType.ARROW, -1, index));
            }

            TargetSegments = found;
        }

        #endregion /Public Methods

        #region Private Methods

        /// <summary>
        /// Gets all segments of a given type and value on a given ring and returns a random one
        /// </summary>
        /// <param name="type">Type of segment to get</param>
        /// <param name="value">Required value of the returned segment</param>
        /// <param name="ringId">Ring ID to search for matching segments on</param>
        /// <returns>Index of the randomly selecte segment (if any), otherwise: -1</returns>
        private int GetSegmentIndex(WheelSegmentType type, long value, int ringId)
        {
            var validElements =
                SegmentData[ringId].FindAll(
                    s => (s.SegmentType == type) && (s.Amount == value));
            if (validElements.Count == 0)
            {
                return -1;
            }
            WheelSegmentData element = validElements[_Rng.Next(validElements.Count)];
            return SegmentData[ringId].IndexOf(element);
        }

        #endregion /Private Methods
    }
}
