/*
 * Receives the information popup that was dismissed.
 */
namespace Core.Interfaces.UI.Popups
{
    public interface IInformationPopupListener
    {
        void OnDismissed(IInformationPopup popup);
    }
}
