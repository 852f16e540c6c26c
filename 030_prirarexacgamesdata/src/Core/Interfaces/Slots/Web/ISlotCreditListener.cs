/*
 * Slot listener given the updated credit as a long.
 */
namespace Core.Interfaces.Slots.Web
{
    public interface ISlotCreditListener : ISlotListener
    {
        void OnCreditUpdated(long credit);
    }
}
