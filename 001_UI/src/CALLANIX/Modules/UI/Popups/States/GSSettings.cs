/*
 * Runs the settings popup as a game state: it loads the stored volumes and toggles into the popup,
 * applies changes as the player makes them, and saves them. OnEnter creates the popup, seeds its
 * controls and registers for their events. Moving a slider changes live audio volume, while
 * releasing it also saves the value and records a player event. Toggles save their flags straight
 * away, and the support and privacy buttons open an email or an external browser. When the popup
 * is dismissed, the state is flagged as ended and the volumes are saved; OnExit then unhooks every
 * listener, disposes the popup and fires OnCompleted.
 */
using System;
using Core;
using Core.Data;
using Core.Data.GameEvents;
using Core.Interfaces;
using Core.Interfaces.Core;
using Core.Interfaces.Core.Data;
using Core.Interfaces.Core.GameEvents;
using Core.Interfaces.IO;
using Core.Interfaces.Platform.Services;
using Core.Interfaces.Server;
using Core.Interfaces.UI.Components;
using Core.Interfaces.UI.Listeners;
using Core.Interfaces.UI.Popups;
using Core.Interfaces.UI.Popups.Listeners;
using Core.Interfaces.UI.States;
using Core.Resources;
using Kraken.Core.Audio;
using Kraken.Core.GameLogic;
using Kraken.Core.GameLogic.States;
using Kraken.Core.Platform;
using Kraken.Core.Platform.Pals;
using Kraken.Core.SlotTemplate.States.DefaultStates;

namespace CALLANIX.Modules.UI.Popups.States
{
    public sealed class GSSettings : BaseState,
        ISettingsState,
        IPopupDismissedListener,
        IToggleListener,
        ISliderListener,
        IButtonListener
    {
        #region Properties

        /// <summary>
        /// True once Stop has set EndState.
        /// </summary>
        public bool IsComplete => EndState;

        public Action<ISettingsState> OnCompleted { get; set; }

        #endregion
        #region Fields

        private IMediator _Mediator;

        /// <summary>
        /// Latest slider values: updated on every move and written to game data on release and
        /// again on dismissal.
        /// </summary>
        private float _SoundVolume;
        private float _MusicVolume;

        private ISettingsPopup _Popup;

        private string _ClientGuid;
        private string _AppVersion;

        private string _SupportMessage;

        #endregion
        #region Constructors

        public GSSettings()
            : base("GSSettings")
        {
        }

        #endregion
        #region Methods

        /// <summary>
        /// The mediator is stored before the state is started because OnEnter reads it.
        /// </summary>
        public void Start(IMediator mediator)
        {
            _Mediator = mediator;
            GameStateService.StartState(this);
        }

        public void Stop()
        {
            EndState = true;
        }

        protected override void OnEnter()
        {
            base.OnEnter();

            _ClientGuid = _Mediator.GetService<IClientGuidStorage>().Load();
            _AppVersion = _Mediator.GetService<IVersionHandler>().GetVersion();

            // The client id and app version are placed in the support message template between
            // newline arguments; the message is built once per entry and reused by the support
            // button.
            _SupportMessage = string.Format(
                Strings.Support_Email_Message, Environment.NewLine, Environment.NewLine,
                Environment.NewLine,
                _ClientGuid,
                Environment.NewLine,
                _AppVersion);

            _Popup = _Mediator.Create<ISettingsPopup>();
            _Popup.SetMediator(_Mediator);

            _Popup.RegisterListener(this);

            // A missing stored value falls back to full volume (1); a stored 0.4 puts the slider
            // at 0.4.
            _SoundVolume = (float?)DataManager.GetGameValue("SoundVolume") ?? 1f;
            _Popup.SoundSlider.SetProportion(_SoundVolume);

            _MusicVolume = (float?)DataManager.GetGameValue("MusicVolume") ?? 1f;
            _Popup.MusicSlider.SetProportion(_MusicVolume);

            // Power save defaults to off and notifications default to on when nothing is stored.
            bool usePowerSave = (bool?)DataManager.GetGameValue("PowerSaverEnabled") ?? false;
            _Popup.PowerSaveToggle.SetActive(usePowerSave);
            bool useNotifications = (bool?)DataManager.GetGameValue("NotificationsEnabled") ?? true;
            _Popup.NotificationToggle.SetActive(useNotifications);

            // The popup also registers itself on the help button, so a help release reaches both;
            // this state's help handler does nothing.
            _Popup.CloseButton.RegisterListener(this);
            _Popup.HelpButton.RegisterListener(this);
            _Popup.PrivacyButton.RegisterListener(this);
            _Popup.SupportButton.RegisterListener(this);

            _Popup.PowerSaveToggle.RegisterListener(this);
            _Popup.NotificationToggle.RegisterListener(this);

            _Popup.MusicSlider.RegisterListener(this);
            _Popup.SoundSlider.RegisterListener(this);

            // The popup is made visible before Display starts its open animation.
            _Popup.Visible = true;
            _Popup.Display();
        }

        private void OnSupportRelease()
        {
            // The support recipient depends on whether the server reports a staging environment.
            string recipient = _Mediator.GetService<IServer>().IsStaging()
                ? Strings.BratenorUK_Support_Email_Address
                : Strings.Lannenor_Support_Email_Address;

            _Mediator.GetService<IEmailService>()
                .SendEmail(
                    _SupportMessage,
                    string.Format(Strings.Support_Email_Subject, _ClientGuid),
                    null,
                    recipient);

            // The player event is raised through GlobalCore.Mediator, not through the mediator
            // passed to Start.
            GlobalCore.Mediator.GetService<IPlayerEventService>()
                .TriggerEvent(PlayerEvent.Type.BUTTON_PRESS, _Popup.SupportButton.Name);
        }

        private void OnPrivacyRelease()
        {
            _Mediator.GetService<IWebService>()
                .OpenUrlInExternalBrowser(new(Strings.Privacy_Policy_URL));

            GlobalCore.Mediator.GetService<IPlayerEventService>()
                .TriggerEvent(PlayerEvent.Type.BUTTON_PRESS, _Popup.PrivacyButton.Name);
        }

        private void OnHelpRelease()
        {
        }

        private void OnClose()
        {
            _Popup.Dismiss();
        }

        private void OnPowerSaveToggled(bool toActive)
        {
            DataManager.SetGameValue("PowerSaverEnabled", toActive);
            // Turning power save on forces the platform to the LOW performance index, and turning
            // it off forces HIGH.
            PalGateway.ActivePal.ForcePlatformIndex(toActive
                ? BasePal.PlatformPerformanceIndex.LOW
                : BasePal.PlatformPerformanceIndex.HIGH);
        }

        private void OnNotificationsToggled(bool toActive)
        {
            DataManager.SetGameValue("NotificationsEnabled", toActive);
        }

        /// <summary>
        /// While dragging, only live master volume changes; nothing is saved until the drag ends.
        /// </summary>
        private void OnSoundSliderMove(float proportion)
        {
            _SoundVolume = proportion;
            AudioService.Instance.SetMasterVolume(proportion);
        }

        /// <summary>
        /// On release, the value is applied, saved under "SoundVolume", and recorded as a
        /// button-press event with the label and the final proportion.
        /// </summary>
        private void OnSoundSliderMoveEnd(float proportion)
        {
            _SoundVolume = proportion;
            AudioService.Instance.SetMasterVolume(proportion);

            DataManager.SetGameValue("SoundVolume", _SoundVolume);

            GlobalCore.Mediator.GetService<IPlayerEventService>()
                .TriggerEvent(
                    PlayerEvent.Type.BUTTON_PRESS,
                    new Tuple<string, float>("SfxSlider:", proportion));
        }

        /// <summary>
        /// Music uses a category volume rather than master volume, so sound effects are unaffected.
        /// </summary>
        private void OnMusicSliderMove(float proportion)
        {
            _MusicVolume = proportion;
            AudioService.Instance.SetCategoryVolume(AudioService.Category.MUSIC, proportion);
        }

        private void OnMusicSliderMoveEnd(float proportion)
        {
            _MusicVolume = proportion;
            AudioService.Instance.SetCategoryVolume(AudioService.Category.MUSIC, proportion);

            DataManager.SetGameValue("MusicVolume", _MusicVolume);

            GlobalCore.Mediator.GetService<IPlayerEventService>()
                .TriggerEvent(
                    PlayerEvent.Type.BUTTON_PRESS,
                    new Tuple<string, float>("MusicSlider:", proportion));
        }

        #region IButtonListener

        public void OnButtonPress(IUIButton button)
        {
        }

        /// <summary>
        /// Dispatches by reference comparison with the popup's buttons; a button that matches none
        /// of them is ignored.
        /// </summary>
        public void OnButtonRelease(IUIButton button)
        {
            if (button == _Popup.HelpButton)
            {
                OnHelpRelease();
                return;
            }

            if (button == _Popup.CloseButton)
            {
                OnClose();
                return;
            }

            if (button == _Popup.PrivacyButton)
            {
                OnPrivacyRelease();
                return;
            }

            if (button == _Popup.SupportButton)
                OnSupportRelease();
        }

        #endregion

        #region IToggleListener

        /// <summary>
        /// Both toggles save their new state at once rather than waiting for dismissal.
        /// </summary>
        public void OnToggle(IToggle toggle, bool toActive)
        {
            if (toggle == _Popup.PowerSaveToggle)
            {
                OnPowerSaveToggled(toActive);
                return;
            }

            if (toggle == _Popup.NotificationToggle)
                OnNotificationsToggled(toActive);
        }

        #endregion

        #region ISliderListener

        public void OnSliderMove(ISlider slider, float proportion)
        {
            if (slider == _Popup.SoundSlider)
            {
                OnSoundSliderMove(proportion);
                return;
            }

            if (slider == _Popup.MusicSlider)
                OnMusicSliderMove(proportion);
        }

        public void OnSliderMoveEnd(ISlider slider, float proportion)
        {
            if (slider == _Popup.SoundSlider)
            {
                OnSoundSliderMoveEnd(proportion);
                return;
            }

            if (slider == _Popup.MusicSlider)
                OnMusicSliderMoveEnd(proportion);
        }

        #endregion
        #region IPopupDismissedListener

        /// <summary>
        /// Ends the state and saves both volumes again, so the last value set during dragging is
        /// kept even if no release was reported.
        /// </summary>
        public void OnPopupDismissed(IPopup popup)
        {
            Stop();

            DataManager.SetGameValue("SoundVolume", _SoundVolume);
            DataManager.SetGameValue("MusicVolume", _MusicVolume);
        }

        #endregion
        #region IGameState

        /// <summary>
        /// Unhooks everything OnEnter registered before disposing the popup, then fires OnCompleted
        /// and clears it, so one assigned callback runs once.
        /// </summary>
        protected override void OnExit()
        {
            base.OnExit();

            _Popup.DeregisterListener(this);

            _Popup.CloseButton.DeregisterListener(this);
            _Popup.HelpButton.DeregisterListener(this);
            _Popup.PrivacyButton.DeregisterListener(this);
            _Popup.SupportButton.DeregisterListener(this);

            _Popup.PowerSaveToggle.DeregisterListener(this);
            _Popup.NotificationToggle.DeregisterListener(this);

            _Popup.MusicSlider.DeregisterListener(this);
            _Popup.SoundSlider.DeregisterListener(this);

            _Popup.Dispose();
            _Popup = null;

            OnCompleted?.Invoke(this);
            OnCompleted = null;
        }

        #endregion

        #endregion
    }
}
