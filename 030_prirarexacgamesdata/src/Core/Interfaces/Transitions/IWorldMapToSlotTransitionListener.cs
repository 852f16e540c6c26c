/*
 * Failure passes only the transition, while completion also passes back the slot id and town id.
 */
namespace Core.Interfaces.Transitions
{
    public interface IWorldMapToSlotTransitionListener
    {
        void OnTransitionFailed(IWorldMapToSlotTransition transition);
        void OnTransitionComplete(IWorldMapToSlotTransition transition, string slotId, string townId);
    }
}
