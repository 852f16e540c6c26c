/*
 * Told when a transition covers the screen and when it completes.
 */
namespace Core.Interfaces.Transitions
{
    public interface ITransitionListener
    {
        void OnScreenCovered(ITransition transition);
        void OnTransitionComplete(ITransition transition);
    }
}
