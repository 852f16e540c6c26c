/*
 * Told whether the startup-to-town transition failed or completed, and receives that transition in
 * each callback.
 */
namespace Core.Interfaces.Transitions
{
    public interface IStartupToTownTransitionListener
    {
        void OnStartupToTownTransitionFailed(IStartupToTownTransition transition);
        void OnStartupToTownTransitionComplete(IStartupToTownTransition transition);
    }
}
