using Core.Interfaces.UI.Popups;

namespace Core.Interfaces.UI.Popups.Listeners
{
    public interface IPopupDismissedListener
    {
        /// <summary>
        /// Called when a popup is dismissed and removed from the stack
        /// </summary>
        void OnPopupDismissed(IPopup popup);
    }
}
