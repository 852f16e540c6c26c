/*
 * Slot listener given a win amount as a long.
 */
namespace Core.Interfaces.Slots.Web
{
    public interface ISlotWinListener : ISlotListener
    {
        void OnWin(long win);
    }
}
