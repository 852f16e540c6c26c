/*
 * Level-up popup listener that adds share and collect to the dismissal callback.
 */
using Core.Interfaces.UI.Popups.Listeners;

namespace Core.Interfaces.Slots
{
    public interface ILevelUpPopupListener : IPopupDismissedListener
    {
        void OnShare();
        void OnCollect();
    }
}
