/*
 * Notified when a loading transition has finished starting and when the whole transition
 * completes.
 */
namespace Core.Interfaces.Transitions
{
    public interface ILoadingTransitionListener
    {
        void OnLoadStartComplete(ILoadingTransition transition);
        void OnTransitionComplete(ILoadingTransition transition);
    }
}
