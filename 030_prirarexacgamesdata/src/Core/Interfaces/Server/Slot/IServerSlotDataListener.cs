/*
 * Slot listener given updated static slot data.
 */
using Core.Data.Server.Town;
namespace Core.Interfaces.Server.Slot
{
    public interface IServerSlotDataListener : IServerSlotListener
    {
        void OnSlotDataUpdated(SlotStaticData slotData);
    }
}
