/*
 * Store session holding its popup, the server store data, a list of platform products and a
 * connected flag; all but the popup can be set. It exposes Start and OnStoreComplete and notifies
 * IStoreCompleteListener observers.
 */
using Core.Data.Server.Store;
using Core.Interfaces.Core;
using Core.Interfaces.Store.Listeners;
using Core.Interfaces.Store.Scenes;
using Kraken.Core.Platform.IAP;
using System.Collections.Generic;
namespace Core.Interfaces.Store.Instances
{
    public interface IStoreInstance : INotifier<IStoreCompleteListener>
    {
        IStorePopup StorePopup { get; }

        StoreServerData StoreData { get; set; }
        List<ProductData> ProductData { get; set; }
        bool Connected { get; set; }

        void Start();
        void OnStoreComplete();
    }
}
