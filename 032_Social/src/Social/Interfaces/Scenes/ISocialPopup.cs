/*
 * Describes the social popup: a popup that notifies dismissal listeners and exposes its Facebook,
 * Twitter, WhatsApp, rate and close buttons so callers can wire them up.
 */
using Core.Interfaces.Core;
using Core.Interfaces.UI.Components;
using Core.Interfaces.UI.Popups;
using Core.Interfaces.UI.Popups.Listeners;
using Kraken.Core.Interfaces;

namespace Social.Interfaces.Scenes
{
    public interface ISocialPopup : IPopup, INotifier<IPopupDismissedListener>
    {
        IUIButton FacebookButton { get; }
        IUIButton TwitterButton { get; }
        IUIButton WhatsappButton { get; }
        IUIButton RateButton { get; }
        IUIButton CloseButton { get; }
    }
}
