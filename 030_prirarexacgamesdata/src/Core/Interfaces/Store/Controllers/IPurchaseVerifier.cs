/*
 * Verifies platform purchase data, takes a mediator through SetMediator, and reports to
 * IPurchaseVerificationListener observers.
 */
using Core.Interfaces.Core;
using Core.Interfaces.Store.Listeners;
using Kraken.Core.Platform.IAP;

namespace Core.Interfaces.Store.Controllers
{
    public interface IPurchaseVerifier : INotifier<IPurchaseVerificationListener>
    {
        void SetMediator(IMediator mediator);
        void Verify(PurchaseData purchaseData);
    }
}
