/*
 * Slot listener given the previous and current slot state.
 */
using Core.Data.Slots;

namespace Core.Interfaces.Slots.Web
{
    public interface ISlotStateListener : ISlotListener
    {
        void OnSlotStateChanged(SlotState previousState, SlotState currentState);
    }
}
