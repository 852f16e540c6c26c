/*
 * Slot listener given the current stake when stakes change.
 */
namespace Core.Interfaces.Slots.Web
{
    public interface ISlotStakeListener : ISlotListener
    {
        void OnStakesChanged(long current);
    }
}
