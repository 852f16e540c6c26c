/*
 * Town listener given updated static town data.
 */
using Core.Data.Server.Town;

namespace Core.Interfaces.Server.Town
{
    public interface IServerTownDataListener : IServerTownListener
    {
        void OnTownDataUpdated(TownStaticData townData);
    }
}
