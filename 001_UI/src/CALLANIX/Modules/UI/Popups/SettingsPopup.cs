/*
 * Builds the settings popup scene and runs its open and close animations, locking input while each
 * one plays and reporting to registered listeners once the popup has been dismissed. The
 * constructor looks up every button, toggle, slider, animator and sound by name and registers
 * itself on the help button, the sliders and the press handler. Display and Dismiss share one
 * animation flag and one completion callback, so only one animation can run at a time. Pressing
 * outside the popup's bounds dismisses it. The help button opens an information popup showing the
 * client id and copies that id to the clipboard, and moving a slider to zero mutes the matching
 * slot audio.
 */
using System;
using System.Collections.Generic;
using Core.Common.Helper;
using Core.Interfaces;
using Core.Interfaces.Core;
using Core.Interfaces.Core.Audio;
using Core.Interfaces.Core.Input;
using Core.Interfaces.Core.Listeners;
using Core.Interfaces.Platform.Services;
using Core.Interfaces.Server;
using Core.Interfaces.Slots.Messengers;
using Core.Interfaces.UI;
using Core.Interfaces.UI.Components;
using Core.Interfaces.UI.Listeners;
using Core.Interfaces.UI.Popups;
using Core.Interfaces.UI.Popups.Animators;
using Core.Interfaces.UI.Popups.Listeners;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Input;
using Kraken.Core.Language;
using Kraken.Core.Layout;
using OpenTK;
using Rect = Kraken.Core.Rect;

namespace CALLANIX.Modules.UI.Popups
{
    /// <summary>
    /// The popup listens to its own parts (press handler, animators, help button, sliders and a
    /// child information popup) and receives their callbacks through the listener interfaces it
    /// implements.
    /// </summary>
    public sealed class SettingsPopup : Scene,
        ISettingsPopup,
        IPressListener,
        IPopupAnimatorListener,
        IButtonListener,
        IInformationPopupListener,
        ISliderListener
    {
        #region Fields

        /// <summary>
        /// Bounds of the popup container, fixed at construction; any press outside them dismisses
        /// the popup.
        /// </summary>
        private readonly Rect _Hitbox;

        private readonly IPressHandler _PressHandler;
        /// <summary>
        /// Parties told when the dismiss animation ends; RegisterListener keeps out duplicates.
        /// </summary>
        private readonly List<IPopupDismissedListener> _Listeners = new();

        private readonly IPopupAnimator _DisplayAnimator;
        private readonly IPopupAnimator _DismissAnimator;

        private readonly ISoundEffect _SpawnSound;

        /// <summary>
        /// Both animators report to the same OnAnimationComplete, so this field picks the handler
        /// to run: OnDisplayComplete after Display, OnDismissed after Dismiss.
        /// </summary>
        private Action _OnAnimationComplete;
        /// <summary>
        /// Set while either animation runs; it makes Display and Dismiss return early, so a second
        /// call cannot start a competing animation.
        /// </summary>
        private bool _Animating;

        private IMediator _Mediator;

        private IInformationPopup _InformationPopup;

        #endregion

        #region Properties

        public IUIButton PrivacyButton { get; }
        public IUIButton SupportButton { get; }
        public IUIButton CloseButton { get; }
        public IUIButton HelpButton { get; }

        public IToggle NotificationToggle { get; }
        public IToggle PowerSaveToggle { get; }
        public ISlider SoundSlider { get; }
        public ISlider MusicSlider { get; }
        public IVersionText VersionText { get; }

        #endregion
        #region Constructors

        public SettingsPopup()
            : base("SettingsScene", true, false)
        {
            // The hitbox is a copy of the container bounds taken when the popup is built, so later
            // changes to the container do not move it.
            _Hitbox = new(Container.GetContainerByName("SettingsPopupContainer").Bounds);

            PrivacyButton = this.Get<IUIButton>(Name + "-PrivacyButton");
            SupportButton = this.Get<IUIButton>(Name + "-SupportButton");
            CloseButton = this.Get<IUIButton>(Name + "-CloseButton");
            HelpButton = this.Get<IUIButton>(Name + "-HelpButton");
            // The popup handles the help button's release itself to open the information popup.
            HelpButton.RegisterListener(this);

            NotificationToggle = this.Get<IToggle>("SettingsNotificationBtn");
            PowerSaveToggle = this.Get<IToggle>("SettingsPowerSaveBtn");

            SoundSlider = this.Get<ISlider>("SettingsSoundSlider");
            SoundSlider.RegisterListener(this);

            MusicSlider = this.Get<ISlider>("SettingsMusicSlider");
            MusicSlider.RegisterListener(this);

            _PressHandler = this.Get<IPressHandler>("SettingsPressHandler");
            _PressHandler.RegisterListener(this);

            _DisplayAnimator = this.Get<IPopupAnimator>("SettingsDisplayAnimator");
            // Both animators are initialised against the same scene descriptor reference before
            // either is started.
            _DisplayAnimator.Initialise(_SceneDescriptorGameObjectReference);

            _DismissAnimator = this.Get<IPopupAnimator>("SettingsDismissAnimator");
            _DismissAnimator.Initialise(_SceneDescriptorGameObjectReference);

            VersionText = this.Get<IVersionText>("SettingsVersionText");

            _SpawnSound = this.Get<ISoundEffect>("SettingsSpawnSound");

            Sprite backgroundFade = GetObjectFromScene<Sprite>("SettingsBackgroundFade");
            // The fade sprite takes the Zw components of the screen container's bounds as its
            // size.
            backgroundFade.Size = Container.GetContainerByName("ScreenContainer").Bounds.Zw;
        }

        #endregion
        #region Methods

        /// <summary>
        /// Removes the press handler and slider registrations made in the constructor, then
        /// disposes the scene.
        /// </summary>
        public override void Dispose()
        {
            _PressHandler.DeregisterListener(this);

            SoundSlider.DeregisterListener(this);
            MusicSlider.DeregisterListener(this);

            base.Dispose();
        }

        public void SetMediator(IMediator mediator)
        {
            // The mediator is stored for later use by the help button and slider handlers, which
            // call it without a null check.
            VersionText.SetGuid(mediator.GetService<IServer>().ClientGuid);
            _Mediator = mediator;
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {

        }

        /// <summary>
        /// Starts the open animation; all input stays off until OnDisplayComplete turns it back on.
        /// </summary>
        public void Display()
        {
            if (_Animating)
                return;

            _Animating = true;

            // Must be set before the animator starts so its completion callback reaches
            // OnDisplayComplete.
            _OnAnimationComplete = OnDisplayComplete;

            _DisplayAnimator.RegisterListener(this);

            // Clearing pending input first stops a press queued before the popup opened from being
            // handled mid-animation.
            InputManager.ClearInput();

            EnableInput(false);

            _SpawnSound.Play();
            _DisplayAnimator.Start();
        }

        /// <summary>
        /// Unhooks from the display animator so that the dismiss animation's completion is the only
        /// one still routed here.
        /// </summary>
        private void OnDisplayComplete()
        {
            _OnAnimationComplete = null;
            _DisplayAnimator.DeregisterListener(this);

            EnableInput(true);
        }

        /// <summary>
        /// Starts the close animation with input off; listeners hear about the dismissal only when
        /// it finishes.
        /// </summary>
        public void Dismiss()
        {
            if (_Animating)
                return;

            _Animating = true;

            InputManager.ClearInput();

            EnableInput(false);

            _OnAnimationComplete = OnDismissed;
            _DismissAnimator.RegisterListener(this);
            _DismissAnimator.Start();
        }

        /// <summary>
        /// Toggles the base scene's buttons and then every IEnable component found in the scene.
        /// </summary>
        private void EnableInput(bool toEnable)
        {
            EnableButtons(toEnable);

            IEnumerable<IEnable> all = this.GetAll<IEnable>();
            foreach (IEnable enable in all)
                enable.SetEnabled(toEnable);
        }

        /// <summary>
        /// Runs after the dismiss animation ends and passes the popup to each dismissal listener.
        /// </summary>
        private void OnDismissed()
        {
            _OnAnimationComplete = null;
            _DismissAnimator.DeregisterListener(this);

            // Iterating a copy lets a listener deregister itself during its callback without
            // changing the list being walked.
            foreach (IPopupDismissedListener listener in _Listeners.ToArray())
                listener.OnPopupDismissed(this);
        }

        /// <summary>
        /// The handler runs before the flag is cleared, so any Display or Dismiss called from
        /// inside it is still ignored.
        /// </summary>
        public void OnAnimationComplete()
        {
            _OnAnimationComplete?.Invoke();
            _Animating = false;
        }

        public void RegisterListener(IPopupDismissedListener listener)
        {
            if (!_Listeners.Contains(listener))
                _Listeners.Add(listener);
        }

        /// <summary>
        /// Unknown listeners are ignored.
        /// </summary>
        public void DeregisterListener(IPopupDismissedListener listener)
        {
            if (_Listeners.Contains(listener))
                _Listeners.Remove(listener);
        }

        #region IPressListener

        /// <summary>
        /// Any press outside the hitbox is taken as a request to close the popup; presses inside it
        /// are left to the controls.
        /// </summary>
        public void OnPress(Vector2 position)
        {
            if (!_Hitbox.Contains(position))
                Dismiss();
        }

        #endregion
        #region IPopupAnimatorListener

        public void OnAnimationStart() { }

        #endregion
        #region IButtonListener

        public void OnButtonPress(IUIButton button) { }

        /// <summary>
        /// Only the help button is handled here; other button releases are left to other listeners.
        /// </summary>
        public void OnButtonRelease(IUIButton button)
        {
            if (button == HelpButton)
            {
                // Input stays off while the information popup is open and is turned back on in
                // OnDismissed(IInformationPopup).
                EnableInput(false);

                IInformationPopup popup = _Mediator.Create<IInformationPopup>();
                popup.RegisterListener(this);

                string id = _Mediator.GetService<IServer>().ClientGuid;

                // The localised template receives the client id as its only format argument.
                popup.Display(string.Format(LanguageManager.GetString("GamCareInfo"), id));

                // The same id shown in the popup is copied to the clipboard, and a short platform
                // message then confirms the copy.
                _Mediator.GetService<IClipboardService>()
                    .SetText(id);

                _Mediator.GetService<IPlatformMessageService>()
                    .ShortMessage(LanguageManager.GetString("Player_ID_Clipboard"));
            }
        }

        #endregion
        #region IInformationPopupListener

        /// <summary>
        /// Called when the information popup closes; the listener is removed before input is turned
        /// back on.
        /// </summary>
        public void OnDismissed(IInformationPopup popup)
        {
            popup.DeregisterListener(this);

            EnableInput(true);
        }

        #endregion

        #region ISliderListener

        public void OnSliderMove(ISlider slider, float proportion) { }

        /// <summary>
        /// Does nothing when no slot messenger service is alive.
        /// </summary>
        public void OnSliderMoveEnd(ISlider slider, float proportion)
        {
            if (!_Mediator.IsServiceAlive<ISlotMessenger>())
                return;

            ISlotMessenger slotMessenger = _Mediator.GetService<ISlotMessenger>();

            // A slider is muted only at or below zero: proportion 0 gives mute true, and 0.25
            // gives mute false.
            bool mute = !(proportion > 0);

            if (slider == MusicSlider)
                slotMessenger.ToggleMusic(mute);
            else if (slider == SoundSlider)
                slotMessenger.ToggleSound(mute);
        }

        #endregion

        #endregion
    }
}
