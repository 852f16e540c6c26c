/*
 * Describes free credit wheels. The struct pairs a standard and a super wheel layout, each a list
 * of lists of segments, with one multiplier per wheel kind. Each segment couples a segment type
 * with an amount, and every value is fixed at construction.
 */
using System.Collections.Generic;

namespace Core.Data.Server.FreeCredit {
    public struct WheelData{
        /// <summary>
        /// The struct holds references to these lists, so copies of a WheelData share the same
        /// lists and any change to them shows through every copy.
        /// </summary>
        public List<List<WheelSegmentData>> StandardWheelSegments{ get; }
        public List<List<WheelSegmentData>> SuperWheelSegments{ get; }
        public long StandardMultiplier{ get; }
        public long SuperMultiplier{ get; }

        public WheelData(List<List<WheelSegmentData>> standardSegments, List<List<WheelSegmentData>> superSegments, long standardMultiplier, long superMultiplier){
            StandardWheelSegments = standardSegments;
            SuperWheelSegments = superSegments;
            StandardMultiplier = standardMultiplier;
            SuperMultiplier = superMultiplier;
        }
    }

    /// <summary>
    /// Data containing kind of wheel and the value to give
    /// </summary>
    public class WheelSegmentData {
        public WheelSegmentType SegmentType{ get; }
        
        public long Amount{ get; }

        public WheelSegmentData(WheelSegmentType type, long amount){
            SegmentType = type;
            Amount = amount;
        }
    }
}
