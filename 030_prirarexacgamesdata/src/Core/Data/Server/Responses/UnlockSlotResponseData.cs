/*
 * Carries a slot unlock result: success flag, updated town progression and credit data, all fixed
 * at construction.
 */
using Core.Data.Server.Town;
using Core.Data.Server.User;

namespace Core.Data.Server.Responses {
    public class UnlockSlotResponseData {
        public bool                Success         { get; }
        public TownProgressionData TownProgression { get; }
        public UserCreditData      CreditData      { get; }
        
        public UnlockSlotResponseData(
            bool                success, 
            TownProgressionData townProgression, 
            UserCreditData      credit
        )
        {
            this.Success         = success;
            this.TownProgression = townProgression;
            // The credit argument is stored as CreditData and may be null if the caller passes
            // none.
            this.CreditData      = credit;
        }
    }
}
