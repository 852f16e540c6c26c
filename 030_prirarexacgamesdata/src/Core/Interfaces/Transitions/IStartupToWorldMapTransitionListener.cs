/*
 * Reports failure or completion of the startup-to-world-map transition, passing the transition to
 * each callback.
 */
namespace Core.Interfaces.Transitions
{
    public interface IStartupToWorldMapTransitionListener
    {
        void OnStartupToWorldMapTransitionFailed(IStartupToWorldMapTransition transition);
        void OnStartToWorldMapTransitionComplete(IStartupToWorldMapTransition transition);
    }
}
