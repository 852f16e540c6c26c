/*
 * Popup with a purchase button for an extra wheel spin and a close button; it notifies dismissal
 * listeners.
 */
using Core.Interfaces.Core;
using Core.Interfaces.UI.Components;
using Core.Interfaces.UI.Popups.Listeners;
using Kraken.Core.Input;

namespace Core.Interfaces.UI.Popups
{
    public interface IExtraWheelSpinPopup : IPopup, INotifier<IPopupDismissedListener>
    {
        IPurchaseButton PurchaseButton { get; }
        IUIButton CloseButton { get; }

    }
}
