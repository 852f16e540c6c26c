/*
 * Consume listener given the platform consume result and user credit data.
 */
using Core.Data.Server.User;
using Kraken.Core.Platform.IAP;

namespace Core.Interfaces.Store.Listeners
{
    public interface IPurchaseConsumeListener
    {
        void OnConsumeComplete(PurchaseConsumeResult result, UserCreditData creditData);
    }
}
