/*
 * Wheel data model: SetData takes nested segment data with a base value, and
 * CalculateTargetSegments produces TargetSegments.
 */
using System.Collections.Generic;
using Core.Data.Server.FreeCredit;

namespace Core.Interfaces.UI.CreditWheel.Components
{
    public interface ICreditWheelModel
    {
        long TargetMultiplier { get; }
        List<int> TargetSegments { get; }
        List<List<WheelSegmentData>> SegmentData { get; }
        long BaseValue { get; }
        long TotalWon { get; }

        void SetData(List<List<WheelSegmentData>> segmentData, long baseValue);
        /// <summary>
        /// Takes a multiplier; TargetMultiplier, BaseValue and TotalWon are read back as longs.
        /// </summary>
        void SetWinnings(long multiplier);

        void CalculateTargetSegments();
    }
}
