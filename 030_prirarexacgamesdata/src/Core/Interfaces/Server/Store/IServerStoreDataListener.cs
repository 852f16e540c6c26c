/*
 * Store listener given updated store data.
 */
using Core.Data.Server.Store;

namespace Core.Interfaces.Server.Store
{
    public interface IServerStoreDataListener : IServerStoreListener
    {
        void OnStoreDataUpdated(StoreServerData storeData);
    }
}
