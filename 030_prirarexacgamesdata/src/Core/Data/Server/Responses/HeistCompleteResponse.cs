/*
 * Carries a heist completion result: a success flag and the player's credit data, both fixed at
 * construction.
 */
using Core.Data.Server.User;

namespace Core.Data.Server.Responses {
    public class HeistCompleteResponse {
        public bool          Success    { get; }
        public UserCreditData CreditData { get; }
        
        public HeistCompleteResponse(bool success, UserCreditData creditData)
        {
            this.Success     = success;
            this.CreditData  = creditData;
        }
    }
}
