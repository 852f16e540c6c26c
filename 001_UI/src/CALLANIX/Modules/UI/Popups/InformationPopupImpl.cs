/*
 * Drives an animated modal text popup. It sizes a bordered box around the given text and scales it
 * in. It scales the box out when the close button is released or any press reaches it. The
 * constructor looks up layout containers, anchor, sprites and timing values by name from the
 * package. Input is hooked up only after the scale-in finishes, and the _Dismissed flag keeps a
 * second close request from restarting the scale-out. When the scale-out completes, the registered
 * IInformationPopupListeners are told in reverse registration order.
 */
using System;
using System.Collections.Generic;
using Core.Common.Helper;
using Core.Data;
using Core.Interfaces.Core;
using Core.Interfaces.Core.Input;
using Core.Interfaces.UI.Components;
using Core.Interfaces.UI.Listeners;
using Core.Interfaces.UI.Popups;
using JetBrains.Annotations;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Glide;
using static Kraken.Core.Graphics.Glide.Ease;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Input;
using Kraken.Core.Interfaces;
using Kraken.Core.Layout;
using OpenTK;

namespace CALLANIX.Modules.UI.Popups
{
    [ObjectTag("InformationPopup")]
    public sealed class InformationPopupImpl : CustomObject, IInformationPopup, IInputListener, IButtonListener
    {
        [NotNull]
        private readonly List<IInformationPopupListener> _Listeners = new List<IInformationPopupListener>();
        [NotNull]
        private readonly Container _PopupContainer;
        [NotNull]
        private readonly Container _InformationContainer;
        [NotNull]
        private readonly Tweener _Tweener = new Tweener();
        private readonly Single _TextBoxBorder;
        private readonly Single _AnimationDelay;
        private readonly Single _AnimationDuration;
        private readonly Vector2 _TextBoxMaxSize;
        [NotNull]
        private readonly TextPrinter _Information;
        [NotNull]
        private readonly IUIButton _CloseButton;
        [NotNull]
        private readonly Hitbox _InputConsumeHitbox;
        [NotNull]
        private readonly Anchor _PopupAnchor;
        [NotNull]
        private readonly NinePatchSprite _Background;

        /// <summary>
        /// Set at the start of AnimateOut and never cleared, so after the first close request every
        /// later release or press returns early.
        /// </summary>
        private Boolean _Dismissed;

        public InformationPopupImpl([NotNull] ParsedPackage package) : base(package, true, false)
        {
            // Every named part is resolved with this object's Name as prefix, so the package must
            // contain matching entries such as the '-Container' and '-Text' parts.
            _PopupContainer = Container.GetContainerByName($"{Name}-Container");
            _InformationContainer = Container.GetContainerByName($"{Name}-TextContainer");
            _PopupAnchor = Anchor.GetAnchorByName($"{Name}-Anchor");
            _Information = Get<TextPrinter>($"{Name}-Text");
            _CloseButton = Get<IUIButton>($"{Name}-CloseButton");
            _Background = Get<NinePatchSprite>($"{Name}-Background");
            _AnimationDuration = GetValue<Single>("AnimationDuration");
            _AnimationDelay = GetValue<Single>("AnimationDelay");
            _TextBoxBorder = GetValue<Single>("TextBoxBorder");
            _TextBoxMaxSize = GetValue<Vector2>("TextBoxMaxSize");

            // The fade sprite is stretched to the full screen container, and the consume hitbox is
            // given the same rectangle. PerformHitTest therefore claims presses anywhere on screen
            // while the popup is listening.
            var container = Container.GetContainerByName("ScreenContainer");
            var background = Get<Kraken.Core.Graphics.Sprites.Sprite>($"{Name}-BackgroundFade");

            background.Size = new Vector2(container.Width, container.Height);
            _InputConsumeHitbox = Get<Hitbox>($"{Name}-ConsumeHitbox");
            _InputConsumeHitbox.SetSourceRect(new Kraken.Core.Rect(background.TopLeft, background.Size));
            TouchPriority = background.Z;

            _CloseButton.RegisterListener(this);
        }

        public void Display(String information)
        {
            // The text and the text container's bounds are set before Width and Height are read,
            // so the measurement below reflects this text within those bounds.
            _Information.Text = information;

            // The text container is centred on its origin at the maximum size; for example,
            // TextBoxMaxSize (400, 200) gives offset (-200, -100) and a 400 by 200 box.
            _InformationContainer.Offset = new Vector2(-_TextBoxMaxSize.X / 2.0f, -_TextBoxMaxSize.Y / 2.0f);
            _InformationContainer.Width = _TextBoxMaxSize.X;
            _InformationContainer.Height = _TextBoxMaxSize.Y;

            var textWidth = _Information.Width;
            var textHeight = _Information.Height;

            // The outer box wraps the measured text plus _TextBoxBorder on each side and is also
            // centred. Text of 300 by 80 with a border of 10 gives offset (-160, -50) and a size
            // of 320 by 100.
            _PopupContainer.Offset = new Vector2(-(textWidth / 2.0f + _TextBoxBorder), -(textHeight / 2.0f + _TextBoxBorder));
            _PopupContainer.Width = textWidth + _TextBoxBorder * 2.0f;
            _PopupContainer.Height = textHeight + _TextBoxBorder * 2.0f;

            AnimateIn();
        }

        private void AnimateIn()
        {
            // Text and background scale about their own centres and start at zero scale, so they
            // grow outwards from the middle.
            _Information.ScaleOrigin = new Vector2(_Information.Width / 2.0f, _Information.Height / 2.0f);
            _Background.ScaleOrigin = new Vector2(_Background.Width / 2.0f, _Background.Height / 2.0f);
            _Information.Scale = 0.0f;
            _Background.Scale = 0.0f;
            _Background.ScaleLocked = false;

            if (_CloseButton is IScaleOrigin button)
            {
                // When the close button supports it, it grows from its top-left corner and also
                // starts at zero scale.
                button.ScaleOrigin = new Vector2(0.0f, 0.0f);

                if (button is IScalable scalableButton)
                {
                    scalableButton.Scale = 0.0f;
                }
            }

            // Background and text grow to full scale with a BackOut ease, which overshoots
            // slightly before settling.
            _Tweener.Tween(_Background, new { ScaleX = 1, ScaleY = 1 }, _AnimationDuration).Ease(BackOut);

            // The close button is enabled and this object is added as an input listener only when
            // the text tween completes, so presses during the scale-in are not routed here.
            _Tweener.Tween(_Information, new { ScaleX = 1, ScaleY = 1 }, _AnimationDuration).Ease(BackOut).OnComplete(() =>
            {
                _CloseButton.RegisterListener(this);
                _CloseButton.SetEnabled(true);

                InputManager.RegisterInputListener(this);

                InputEnabled = true;
            });

            if (_CloseButton is IScaleOrigin)
            {
                // The button's scale-in waits _AnimationDelay seconds, so it appears after the box
                // has started growing.
                _Tweener.Tween(_CloseButton, new { ScaleX = 1, ScaleY = 1 }, _AnimationDuration, _AnimationDelay).Ease(BackOut);
            }
        }

        private void AnimateOut()
        {
            // The flag is set before anything else, so a press arriving during the scale-out
            // returns early.
            _Dismissed = true;

            // Any running scale-in tweens are cancelled first so they cannot compete with the
            // scale-out tweens on the same properties.
            _Tweener.TargetCancel(_Information);
            _Tweener.TargetCancel(_Background);
            _Tweener.TargetCancel(_CloseButton);

            // All parts now shrink toward the popup anchor's world position rather than toward
            // their own centres, so the popup collapses to one point.
            if (_CloseButton is IScaleOrigin button)
            {
                button.SetWorldScaleOrigin(_PopupAnchor.GetAbsolutePosition());
            }

            _Information.SetWorldScaleOrigin(_PopupAnchor.GetAbsolutePosition());
            _Background.SetWorldScaleOrigin(_PopupAnchor.GetAbsolutePosition());

            _Tweener.Tween(_Background, new { ScaleX = 0, ScaleY = 0 }, _AnimationDuration).Ease(BackIn);

            // Dismiss is chained to the text tween alone; the background and button tweens use the
            // same duration and no delay.
            _Tweener.Tween(_Information, new { ScaleX = 0, ScaleY = 0 }, _AnimationDuration).Ease(BackIn).OnComplete(Dismiss);

            if (_CloseButton is IScaleOrigin)
            {
                _Tweener.Tween(_CloseButton, new { ScaleX = 0, ScaleY = 0 }, _AnimationDuration).Ease(BackIn);
            }
        }

        private void Dismiss()
        {
            // The close button is disconnected and disabled before listeners are told, so no
            // further releases arrive.
            _CloseButton.DeregisterListener(this);
            _CloseButton.SetEnabled(false);

            for (var i = _Listeners.Count - 1; i >= 0; i--)
            {
                _Listeners[i].OnDismissed(this);
            }
        }

        public void OnButtonPress(IUIButton button)
        {
            // Do nothing.
        }

        public void OnButtonRelease(IUIButton button)
        {
            if (_Dismissed)
            {
                return;
            }

            InputEnabled = false;
            AnimateOut();
        }

        public void RegisterListener(IInformationPopupListener listener)
        {
            if (!_Listeners.Contains(listener))
            {
                _Listeners.Add(listener);
            }
        }

        public void DeregisterListener(IInformationPopupListener listener)
        {
            if (_Listeners.Contains(listener))
            {
                _Listeners.Remove(listener);
            }
        }

        public Boolean OnMousePress(Int32 id, Vector2 position, out Boolean shouldConsume, Object data = null)
        {
            // Asks the input system to consume every press that reaches this listener, including
            // presses after dismissal.
            shouldConsume = true;

            if (_Dismissed)
            {
                return false;
            }
            // Any press starts the scale-out, not just one on the close button.
            AnimateOut();
            return false;
        }

        public void CancelPress(Object data = null)
        {
            // Do nothing.
        }

        public Boolean OnMouseMove(Int32 id, Vector2 position, Object data = null)
        {
            return false;
        }

        public void OnMouseRelease(Int32 id, Vector2 position, Object data = null)
        {
            // Do nothing.
        }

        public Boolean PerformHitTest(Vector2 position)
        {
            // The test uses the full-screen consume hitbox set up in the constructor.
            return _InputConsumeHitbox.GetGlobalRect().Contains(position);
        }

        public Boolean InputEnabled { get; set; }
        public Int32 TouchPriority { get; set; }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            // Do nothing.
        }

        public override void Dispose()
        {
            // Disposal also removes this object from the input manager, which covers the
            // registration made in the scale-in callback.
            base.Dispose();

            _Listeners.Clear();
            _Tweener.Dispose();

            InputManager.UnRegisterInputListener(this);
        }
    }
}
