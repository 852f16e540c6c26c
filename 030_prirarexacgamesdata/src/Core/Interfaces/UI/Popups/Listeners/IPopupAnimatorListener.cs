/*
 * Listener that IPopupAnimator notifies when an animation starts and when it completes.
 */
namespace Core.Interfaces.UI.Popups.Listeners
{
    public interface IPopupAnimatorListener
    {
        void OnAnimationComplete();
        void OnAnimationStart();
    }
}
