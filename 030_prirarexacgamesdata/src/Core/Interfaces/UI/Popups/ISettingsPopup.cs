/*
 * Settings popup exposing privacy, support, close and help buttons, notification and power-save
 * toggles, sound and music sliders, and the version text.
 */
using Core.Interfaces.Core;
using Core.Interfaces.UI.Components;
using Core.Interfaces.UI.Popups.Listeners;
using Kraken.Core.Input;

namespace Core.Interfaces.UI.Popups
{
    public interface ISettingsPopup : IPopup, INotifier<IPopupDismissedListener>
    {
        IUIButton PrivacyButton { get; }
        IUIButton SupportButton { get; }
        IUIButton CloseButton { get; }
        IUIButton HelpButton { get; }

        IToggle NotificationToggle { get; }
        IToggle PowerSaveToggle { get; }

        ISlider SoundSlider { get; }
        ISlider MusicSlider { get; }

        IVersionText VersionText { get; }

        /// <summary>
        /// The mediator is handed in through this call.
        /// </summary>
        void SetMediator(IMediator mediator);
    }
}
