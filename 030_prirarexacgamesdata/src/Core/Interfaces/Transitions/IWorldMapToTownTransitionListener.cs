/*
 * Reports failure or completion of the world-map-to-town transition, passing the transition to
 * each callback.
 */
namespace Core.Interfaces.Transitions
{
    public interface IWorldMapToTownTransitionListener
    {
        void OnWorldMapToTownTransitionFailed(IWorldMapToTownTransition transition);
        void OnWorldMapToTownTransitionComplete(IWorldMapToTownTransition transition);
    }
}
