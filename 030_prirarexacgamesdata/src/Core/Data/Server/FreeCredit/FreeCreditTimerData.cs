/*
 * Carries a per-type map of next-availability values for free credit, set once at construction.
 */
using System.Collections.Generic;
using Core.Data.Server.Enums;

namespace Core.Data.Server.FreeCredit {
    public class FreeCreditTimerData{
        public Dictionary<FreeCreditType, long> NextAvailableDates{ get; }

        public FreeCreditTimerData(Dictionary<FreeCreditType, long> availableDates){
            // Keeps the caller's dictionary, not a copy.
            NextAvailableDates = availableDates;
        }
    }
}
