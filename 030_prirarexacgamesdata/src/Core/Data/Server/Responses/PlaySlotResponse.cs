/*
 * Carries a slot play result: updated credit, user progression and a list of stake amounts.
 */
using System.Collections.Generic;
using Core.Data.Server.User;

namespace Core.Data.Server.Responses {
    public class PlaySlotResponse {
        public UserCreditData      CreditData      { get; }
        public UserProgressionData UserProgression { get; }
        public List<long>          Stakes          { get; }
        
        public PlaySlotResponse(
            UserCreditData      creditData, 
            UserProgressionData progressionData,
            List<long>          stakes
            ) {
            this.CreditData      = creditData;
            this.UserProgression = progressionData;
            // Stores the caller's list reference, so later changes to that list show through
            // Stakes.
            this.Stakes          = stakes;
        }
    }
}
