/*
 * Slot state holder. It is given raw string values for state changes, wins and data, exposes
 * current state, stake and autoplay, and notifies ISlotListener subtypes.
 */
using Core.Data.Slots;
using Core.Interfaces.Core;

namespace Core.Interfaces.Slots.Web
{
    public interface ISlotInterface : INotifier<ISlotListener>
    {
        SlotState CurrentState { get; }
        long CurrentStake { get; }
        bool IsAutoplay { get; }

        void StateChanged(string value);
        void Win(string value);
        void DataReceived(string value);
    }
}
