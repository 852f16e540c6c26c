/*
 * On dismissal, receives whether travel was confirmed and the destination.
 */
namespace Core.Interfaces.UI.Popups
{
    public interface IHighRollerPopupListener
    {
        void OnHighRollerPopupDismissed(IHighRollerPopup popup, bool travelConfirmed, string destination);
    }
}
