/*
 * Result of a store purchase: a success flag and the user's credit data returned with it.
 */
using Core.Data.Server.User;

namespace Core.Data.Server.Store{
    public class PurchaseConfirmData{
        public bool Success{ get; }
        public UserCreditData CreditData{ get; }

        public PurchaseConfirmData(bool success, UserCreditData creditData){
            Success = success;
            CreditData = creditData;
        }
    }
}
