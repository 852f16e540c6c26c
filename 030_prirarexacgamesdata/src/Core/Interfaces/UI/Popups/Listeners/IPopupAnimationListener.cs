/*
 * Callback interface through which a popup animation reports that it has finished.
 */
namespace Core.Interfaces.UI.Popups.Listeners
{
    public interface IPopupAnimationListener
    {
        void OnAnimationComplete();
    }
}
