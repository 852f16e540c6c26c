/*
 * Heist listener given updated static heist data.
 */
using Core.Data.Server.Town;

namespace Core.Interfaces.Server.Heist
{
    public interface IServerHeistDataListener : IServerHeistListener
    {
        void OnHeistDataUpdated(HeistStaticData heistData);
    }
}
