/*
 * Slot game observer: game loaded from a URL, stake set, stake limits set, and game exited.
 */
namespace Core.Interfaces.Slots.Messengers
{
    public interface ISlotMessageListener
    {
        void OnSlotGameLoaded(string url);
        void OnStakeSet(long stake);
        void OnStakeLimitsSet(long minStake, long maxStake);
        void OnGameExitted();
    }
}
