/*
 * One disposable purchase flow. It is initialised with store element data and platform product
 * data, and takes a mediator through SetMediator. It holds the purchase popup, a settable success
 * flag and settable new credit data, and exposes OnPurchaseComplete. Observers are
 * IPurchaseCompleteListener, whose callback takes a success bool.
 */
using Core.Data.Server.Store;
using Core.Interfaces.Core;
using Core.Interfaces.Store.Listeners;
using Core.Interfaces.Store.Scenes;
using Kraken.Core.Interfaces;
using Kraken.Core.Platform.IAP;

namespace Core.Interfaces.Store.Instances
{
    public interface IPurchaseInstance : INotifier<IPurchaseCompleteListener>, IDisposable
    {
        IPurchasePopup Popup { get; }
        ProductData ProductData { get; }
        StoreElementData StoreData { get; }
        bool Success { get; set; }
        Data.Server.User.UserCreditData NewCreditData { get; set; }
        void SetMediator(IMediator mediator);
        void Initialise(StoreElementData storeData, ProductData productData);
        void OnPurchaseComplete();
    }
}
