/*
 * Purchase step contract, started with a mediator plus the store element and product data
 * involved.
 */
using Core.Data.Server.Store;
using Kraken.Core.Platform.IAP;

namespace Core.Interfaces.Store.States
{
    public interface IPurchaseState
    {
        void StartState(IMediator mediator, StoreElementData elementData, ProductData productData);
    }
}
