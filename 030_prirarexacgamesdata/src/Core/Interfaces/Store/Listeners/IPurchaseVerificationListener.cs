/*
 * Verification listener given success, user credit data and the purchase data that was verified.
 */
using Core.Data.Server.User;
using Kraken.Core.Platform.IAP;

namespace Core.Interfaces.Store.Listeners
{
    public interface IPurchaseVerificationListener
    {
        void OnVerificationComplete(bool success, UserCreditData creditData, PurchaseData purchaseData);
    }
}
