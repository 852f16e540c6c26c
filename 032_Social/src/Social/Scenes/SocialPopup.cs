/*
 * Builds the social sharing popup scene. It sizes the fade, hitbox and container around a popup
 * resizer, gives the button panel every social button, and caches the close button and the four
 * share buttons by name. Display and Dismiss each run an animator, with input cleared and buttons
 * disabled while it runs. A shared flag rejects either call during any animation, and a stored
 * callback decides what happens when the animator reports completion. A press outside the hitbox,
 * or a release of the close button, starts dismissal, and dismissal listeners are told when that
 * animation ends.
 */
using Core.Common.Helper;
using Core.Interfaces;
using Core.Interfaces.Core.Input;
using Core.Interfaces.Core.Listeners;
using Core.Interfaces.UI.Components;
using Core.Interfaces.UI.Listeners;
using Core.Interfaces.UI.Popups;
using Core.Interfaces.UI.Popups.Animators;
using Core.Interfaces.UI.Popups.Listeners;
using Kraken.Core;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Input;
using Kraken.Core.Layout;
using OpenTK;
using Social.Interfaces.Objects;
using Social.Interfaces.Scenes;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Social.Scenes
{
    public sealed class SocialPopup : Scene, ISocialPopup, IPressListener, IPopupAnimatorListener, IButtonListener
    {
        public IUIButton CloseButton { get; }

        public IUIButton FacebookButton { get; }
        public IUIButton TwitterButton { get; }
        public IUIButton WhatsappButton { get; }
        public IUIButton RateButton { get; }

        private readonly Rect _Hitbox;


        private readonly List<IPopupDismissedListener> _Listeners = new List<IPopupDismissedListener>();

        private Container _PopupContainer;

        private readonly IPressHandler _PressHandler;

        private readonly IPopupAnimator _DisplayAnimator;
        private readonly IPopupAnimator _DismissAnimator;

        private bool _Animating;

        private Action _OnAnimationComplete;

        public SocialPopup() : base("SocialPopup", true, false)
        {
            //Setup fade to have same ratio as screen
            GetObjectFromScene<Sprite>("SocialFade").Size = Container.GetContainerByName("ScreenContainer").Bounds.Zw;

            //Assign hitbox to container bounds
            _Hitbox = new Rect(Container.GetContainerByName("SocialPopupContainer").Bounds);

            //Get close button
            CloseButton = this.Get<IUIButton>("SocialExitBtn");

            // Both animators are initialised against the scene descriptor here, but the popup
            // listens to each one only while it is running.
            _DisplayAnimator = this.Get<IPopupAnimator>("SocialDisplayAnimator");
            _DisplayAnimator.Initialise(_SceneDescriptorGameObjectReference);

            _DismissAnimator = this.Get<IPopupAnimator>("SocialDismissAnimator");
            _DismissAnimator.Initialise(_SceneDescriptorGameObjectReference);

            //Get button panel and assign buttons
            this.Get<IButtonPanel>().SetButtons(this.GetAll<ISocialButton>().ToList());

            //Setup press handler
            _PressHandler = this.Get<IPressHandler>();
            // Registering here makes OnPress receive every press, and Dispose undoes it.
            _PressHandler.RegisterListener(this);

            //Cache buttons
            FacebookButton = this.Get<ISocialButton>((s) => s.Name.Contains("Facebook"));
            // Each button is the first whose name contains the given word, so renaming scene
            // objects changes which button is cached.
            TwitterButton = this.Get<ISocialButton>((s) => s.Name.Contains("Twitter"));
            WhatsappButton = this.Get<ISocialButton>((s) => s.Name.Contains("Whatsapp"));
            RateButton = this.Get<ISocialButton>((s) => s.Name.Contains("Rate"));

            //Get resizer
            IPopupResizer resizer = this.Get<IPopupResizer>();
            // The resizer is applied to the scene before its HeightDifference is used below to
            // shrink the hitbox and shift the container.
            resizer.Apply(_SceneDescriptorGameObjectReference);

            //Loop through all backgrounds and assign resizer
            foreach (var background in this.GetAll<IPopupBackground>())
                background.SetResizer(resizer);

            // The hitbox loses the full height difference while the container moves by half of it.
            // With a difference of 40, the hitbox becomes 40 shorter and the container's YOffset
            // grows by 20.
            _Hitbox.Height -= resizer.HeightDifference;

            _PopupContainer = Container.GetContainerByName(Name + "Container");
            _PopupContainer.YOffset += resizer.HeightDifference / 2f;
        }


        /// <summary>
        /// Any press outside the hitbox asks for a dismissal, which Dismiss ignores while an
        /// animation is running.
        /// </summary>
        public void OnPress(Vector2 position)
        {
            if (!_Hitbox.Contains(position))
                Dismiss();
        }


        public void Display()
        {
            if (_Animating)
                return;

            _Animating = true;
            // Stored so that OnAnimationComplete knows this run was a display and turns input back
            // on.
            _OnAnimationComplete = OnDisplayComplete;

            _DisplayAnimator.RegisterListener(this);

            // Pending input is cleared and all UI buttons are disabled, so nothing can be pressed
            // during the animation.
            InputManager.ClearInput();
            EnableInput(false);

            _DisplayAnimator.Start();

            // The popup listens to the close button from display until Dismiss, so OnButtonRelease
            // reacts to it only during that time.
            CloseButton.RegisterListener(this);
        }

        private void OnDisplayComplete()
        {
            _OnAnimationComplete = null;

            _DisplayAnimator.DeregisterListener(this);

            EnableInput(true);
        }

        public void Dismiss()
        {
            if (_Animating)
                return;

            _Animating = true;

            InputManager.ClearInput();
            // Input stays disabled after dismissal, because only OnDisplayComplete turns it back
            // on.
            EnableInput(false);

            _OnAnimationComplete = OnDismissed;

            _DismissAnimator.RegisterListener(this);
            _DismissAnimator.Start();

            CloseButton.DeregisterListener(this);
        }

        private void OnDismissed()
        {
            _OnAnimationComplete = null;

            _DismissAnimator.DeregisterListener(this);

            // Iterates over a copy, so a listener may deregister during its callback.
            foreach (var listener in _Listeners.ToArray())
                listener.OnPopupDismissed(this);
        }


        public void OnAnimationComplete()
        {
            // The callback runs before the flag is cleared, so a call to Display or Dismiss from
            // inside a completion callback is still rejected.
            _OnAnimationComplete?.Invoke();
            _Animating = false;
        }

        private void EnableInput(bool toEnable)
        {
            foreach (var component in this.GetAll<IUIButton>())
                component.SetEnabled(toEnable);
        }

        public void RegisterListener(IPopupDismissedListener listener)
        {
            if (!_Listeners.Contains(listener))
                _Listeners.Add(listener);
        }

        public void DeregisterListener(IPopupDismissedListener listener)
        {
            if (_Listeners.Contains(listener))
                _Listeners.Remove(listener);
        }

        /// <summary>
        /// Unhooks from the press handler and drops dismissal listeners before the base scene is
        /// disposed.
        /// </summary>
        public override void Dispose()
        {
            _PressHandler.DeregisterListener(this);

            _Listeners.Clear();

            base.Dispose();
        }

        public void OnAnimationStart() { }


        public override void Update(TimeSpan timeSinceLastUpdate) { }

        public void OnButtonPress(IUIButton button) { }

        public void OnButtonRelease(IUIButton button)
        {
            //If this is the close button
            if (button == CloseButton)
                Dismiss();
        }

    }
}
