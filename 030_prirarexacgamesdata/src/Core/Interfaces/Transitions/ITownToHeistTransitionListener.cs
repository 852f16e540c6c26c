/*
 * Told whether a town-to-heist transition failed or finished loading, and receives that
 * transition.
 */
namespace Core.Interfaces.Transitions
{
    public interface ITownToHeistTransitionListener
    {
        void OnLoadFailure(ITownToHeistTransition transition);
        void OnLoadCompleted(ITownToHeistTransition transition);
    }
}
