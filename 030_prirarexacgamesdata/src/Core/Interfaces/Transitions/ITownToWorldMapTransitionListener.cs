/*
 * Reports failure or completion of the town-to-world-map transition, passing the transition to
 * each callback.
 */
namespace Core.Interfaces.Transitions
{
    public interface ITownToWorldMapTransitionListener
    {
        void OnTownToWorldMapTransitionFailed(ITownToWorldMapTransition transition);
        void OnTownToWorldMapTransitionComplete(ITownToWorldMapTransition transition);
    }
}
