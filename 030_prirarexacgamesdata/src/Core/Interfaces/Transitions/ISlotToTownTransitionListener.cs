/*
 * Receives the slot-to-town transition when it fails or completes, so the caller can tell which
 * instance finished.
 */
namespace Core.Interfaces.Transitions
{
    public interface ISlotToTownTransitionListener
    {
        void OnSlotToTownTransitionFailed(ISlotToTownTransition transition);
        void OnSlotToTownTransitionComplete(ISlotToTownTransition transition);
    }
}
