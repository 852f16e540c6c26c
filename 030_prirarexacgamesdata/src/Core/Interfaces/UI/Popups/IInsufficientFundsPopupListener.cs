/*
 * Receives the insufficient-funds popup when it is dismissed.
 */
namespace Core.Interfaces.UI.Popups
{
    public interface IInsufficientFundsPopupListener
    {
        void OnInsufficientFundsPopupDismissed(IInsufficientFundsPopup popup);
    }
}
