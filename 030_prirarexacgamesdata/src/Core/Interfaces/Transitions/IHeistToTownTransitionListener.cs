/*
 * Told whether a heist-to-town transition failed or completed loading, and receives that
 * transition.
 */
namespace Core.Interfaces.Transitions
{
    public interface IHeistToTownTransitionListener
    {
        void OnLoadFailure(IHeistToTownTransition transition);
        void OnLoadCompleted(IHeistToTownTransition transition);
    }
}
