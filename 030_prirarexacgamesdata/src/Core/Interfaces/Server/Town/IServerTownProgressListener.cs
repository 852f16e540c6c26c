/*
 * Town listener given updated town progression data.
 */
using Core.Data.Server.Town;

namespace Core.Interfaces.Server.Town
{
    public interface IServerTownProgressListener : IServerTownListener
    {
        void OnTownProgressUpdated(TownProgressionData progressData);
    }
}
