/*
 * Town-to-town listener with three callbacks, for failure, for the town having loaded and for
 * completion of the whole transition, each receiving the transition.
 */
namespace Core.Interfaces.Transitions
{
    public interface ITownToTownTransitionListener
    {
        void OnTownToTownTransitionFailed(ITownToTownTransition transition);
        void OnTownToTownTransitionTownLoaded(ITownToTownTransition transition);
        void OnTownToTownTransitionComplete(ITownToTownTransition transition);
    }
}
