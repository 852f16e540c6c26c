/*
 * Defines a popup contract that also notifies dismissal listeners and exposes an accept button.
 */
using Core.Interfaces.Core;
using Core.Interfaces.UI.Popups;
using Core.Interfaces.UI.Popups.Listeners;
using Kraken.Core.Input;

namespace Core.Interfaces.Scenes
{
    public interface IGdprPopup : IPopup, INotifier<IPopupDismissedListener>
    {
        Button AcceptButton { get; }
    }
}
