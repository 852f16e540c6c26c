/*
 * Slot listener given stake data, either for a slot id or as the user's defaults.
 */
using Core.Data.Server.Town;
namespace Core.Interfaces.Server.Slot
{
    public interface IServerSlotStakeListener : IServerSlotListener
    {
        void OnSlotStakeDataUpdated(StakeData stakeData, string id);
        void OnDefaultStakeDataUpdated(StakeData stakeData);
    }
}
