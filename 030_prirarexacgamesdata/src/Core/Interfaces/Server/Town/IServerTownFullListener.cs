/*
 * Town listener given updated full town data.
 */
using Core.Data.Server.Wrappers;

namespace Core.Interfaces.Server.Town
{
    public interface IServerTownFullListener : IServerTownListener
    {
        void OnTownFullDataUpdated(TownData fullData);
    }
}
