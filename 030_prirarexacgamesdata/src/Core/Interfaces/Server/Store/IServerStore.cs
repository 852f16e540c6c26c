/*
 * Server store: fetches store data through a callback with a forced flag, and notifies
 * IServerStoreListener observers.
 */
using Core.Data.Server.Store;
using Core.Interfaces.Core;
using System;

namespace Core.Interfaces.Server.Store
{
    public interface IServerStore : IServerService, INotifier<IServerStoreListener>
    {
        void GetStoreData(Action<StoreServerData> onComplete, bool forced);
    }
}
