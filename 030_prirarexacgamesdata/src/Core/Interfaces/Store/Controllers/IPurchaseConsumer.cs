/*
 * Consumes a platform purchase along with user credit data, takes a mediator through SetMediator,
 * and reports to IPurchaseConsumeListener observers.
 */
using Core.Interfaces.Core;
using Core.Interfaces.Store.Listeners;
using Kraken.Core.Platform.IAP;

namespace Core.Interfaces.Store.Controllers
{
    public interface IPurchaseConsumer : INotifier<IPurchaseConsumeListener>
    {
        void SetMediator(IMediator mediator);
        void ConsumePurchase(PurchaseData purchaseData, Data.Server.User.UserCreditData creditData);
    }
}
