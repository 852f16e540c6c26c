/*
 * Receives the town-to-slot transition when it fails or completes, so the caller can match the
 * instance.
 */
namespace Core.Interfaces.Transitions
{
    public interface ITownToSlotTransitionListener
    {
        void OnTownToSlotTransitionFailed(ITownToSlotTransition transition);
        void OnTownToSlotTransitionComplete(ITownToSlotTransition transition);
    }
}
