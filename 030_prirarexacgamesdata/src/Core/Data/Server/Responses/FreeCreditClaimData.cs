/*
 * Result of a free credit claim, bundling a success flag, updated credit, progression,
 * next-available timers and a multiplier.
 */
using Core.Data.Server.FreeCredit;
using Core.Data.Server.User;

namespace Core.Data.Server.Responses{
    public class FreeCreditClaimData{
        public bool Success{ get; }
        public UserCreditData CreditData{ get; }
        public UserProgressionData UserProgression{ get; }
        public FreeCreditTimerData FreeCreditTimer{ get; }
        public long Multiplier{ get; }

        /// <summary>
        /// The parameterless form means a failed claim: Success is false, every reference is null
        /// and Multiplier is zero, so check Success before reading other members.
        /// </summary>
        public FreeCreditClaimData() : this(false, null, null, null, 0){}

        public FreeCreditClaimData(bool success, UserCreditData creditData, UserProgressionData userProgression, FreeCreditTimerData freeCreditData, long multiplier){
            Success = success;
            CreditData = creditData;
            UserProgression = userProgression;
            FreeCreditTimer = freeCreditData;
            Multiplier = multiplier;
        }
    }
}
