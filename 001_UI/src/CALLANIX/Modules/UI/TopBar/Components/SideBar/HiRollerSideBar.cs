/*
 * Slides a high-roller button in and out from the screen side, depending on game state and the
 * player's high-roller status. Configuration changes (Visible, InGame) and status updates from
 * IHighRollerService both funnel into CheckShouldAnimate. It hides the bar when the town is locked
 * and the player is not a high roller, slides it on while in game, and slides it off otherwise. A
 * release of the inner button is rebroadcast to registered IButtonListeners with this bar as the
 * sender.
 */
using System;
using System.Collections.Generic;
using Core;
using Core.Common.Helper;
using Core.Interfaces.Core.Effects;
using Core.Interfaces.Core.Input;
using Core.Interfaces.HighRoller;
using Core.Interfaces.UI.Components;
using Core.Interfaces.UI.Listeners;
using JetBrains.Annotations;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.Events;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Glide;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Input;
using Kraken.Core.Layout;
using OpenTK;

namespace CALLANIX.Modules.UI.TopBar.Components.SideBar
{
    [ObjectTag("HiRollerSideBar")]
    public sealed class HiRollerSideBar : CustomObject, IHiRollerSideBarComponent, IHighRollerServiceListener
    {
        [NotNull]
        private readonly Notifier<IButtonListener> _Notifier = new Notifier<IButtonListener>();

        [NotNull]
        private readonly HiRollerButton _HighRollerButton;

        [NotNull]
        private readonly Anchor _Anchor;

        [NotNull]
        private readonly Tweener _Tweener = new Tweener();

        private readonly Single _SlideAnimationDuration;
        private readonly Single _OffScreenOffsetX;
        private readonly Single _OnScreenOffsetX;

        private readonly Kraken.Core.Graphics.Sprites.AnimSprite _ParticleExplosion;

        [NotNull]
        private readonly IHighRollerService _HighRollerService;

        /// <summary>
        /// The requested button state; it reaches the button only when the bar is on screen while
        /// in game.
        /// </summary>
        private Boolean _Enabled;
        private Boolean _InGame;
        /// <summary>
        /// Set true at the end of the slide-in and false at the end of the slide-out, so it keeps
        /// its old value while a slide is running.
        /// </summary>
        private Boolean _OnScreen;

        private readonly Single _ParticleDelay;
        private TimedCallback _ParticleCallback;

        public HiRollerSideBar([NotNull] ParsedPackage package) : base(package, true, false)
        {
            _HighRollerButton = Get<HiRollerButton>();
            _ParticleExplosion = Get<AnimSprite>($"{Name}-ParticleExplosion");
            _ParticleDelay = GetValue<Single>("ParticleExplosionDelay");
            _SlideAnimationDuration = GetValue<Single>("SlideAnimationDuration");
            _OffScreenOffsetX = GetValue<Single>("OffScreenOffsetX");
            _OnScreenOffsetX = GetValue<Single>("OnScreenOffsetX");
            _Anchor = Anchor.GetAnchorByName($"{Name}-Anchor");

            _HighRollerButton.OnReleased += OnHighRollerButtonPressed;

            _HighRollerService = GlobalCore.Mediator.GetService<IHighRollerService>();
            _HighRollerService.RegisterListener(this);

            // The bar starts at the off-screen horizontal offset while its vertical offset is
            // kept.
            _Anchor.Offset = new Vector2(_OffScreenOffsetX, _Anchor.YOffset);
        }

        public void OnHighRollerStatusUpdated(Boolean isHighRoller)
        {
            CheckShouldAnimate();
        }

        private void OnHighRollerButtonPressed()
        {
            _Notifier.Invoke<IButtonListener>(s =>
            {
                s.OnButtonRelease(this);
            });
        }

        /// <summary>
        /// Only stores the flag. It is applied on the next CheckShouldAnimate while on screen in
        /// game, or when a slide-in completes.
        /// </summary>
        public void SetEnabled(Boolean toEnable)
        {
            _Enabled = toEnable;
        }

        public void ConfigChanged(Dictionary<String, Object> data)
        {
            // Values are parsed through ToString, so a Boolean or the string "true" both work. A
            // missing key or an unparsable value leaves the current setting unchanged.
            if (data.TryGetValue("Visible", out var visible) && Boolean.TryParse(visible.ToString(), out var visibleParsed))
            {
                Visible = visibleParsed;
            }

            if (data.TryGetValue("InGame", out var inGame) && Boolean.TryParse(inGame.ToString(), out var inGameParsed))
            {
                _InGame = inGameParsed;
            }

            CheckShouldAnimate();
        }

        private void CheckShouldAnimate()
        {
            // A locked town combined with non-high-roller status overrides every other setting.
            // The button is disabled and the bar hidden, whatever Visible was.
            if (!_HighRollerService.IsHighRollerTownUnlocked() && !_HighRollerService.IsHighRoller)
            {
                _HighRollerButton.SetEnabled(false);
                Visible = false;
                return;
            }

            if (_InGame)
            {
                // In game, a visible bar that has not finished a slide-in is slid on; once it is
                // on screen, only the button's enabled state is refreshed. Because _OnScreen is
                // set only on completion, a repeat call mid-slide restarts the slide from the
                // current offset.
                if (!_OnScreen && Visible)
                {
                    AnimateOn();
                    return;
                }

                _HighRollerButton.SetEnabled(_Enabled);
                return;
            }

            // Outside the game, a visible bar that is on screen slides off; a hidden bar is left
            // where it is.
            if (_OnScreen && Visible)
            {
                AnimateOff();
            }
        }

        private void AnimateOn()
        {
            // Cancelling the anchor tween and the pending particle timer first lets a new slide
            // start from wherever the anchor currently is.
            _Tweener.TargetCancel(_Anchor);

            _ParticleCallback?.CancelTimer();

            // Particles play only if the anchor is not already at the on-screen offset. A tiny
            // threshold is used rather than exact equality on floats.
            var playParticles = Math.Abs(_Anchor.XOffset - _OnScreenOffsetX) > 1.1754944e-38f;

            _Tweener.Tween(_Anchor, new { XOffset = _OnScreenOffsetX}, _SlideAnimationDuration).OnBegin(() =>
            {
                if (_ParticleExplosion != null & playParticles)
                {
                    // The explosion is delayed by _ParticleDelay seconds counted from the start of
                    // the slide, not from its end.
                    _ParticleCallback = new TimedCallback(TimeSpan.FromSeconds(_ParticleDelay), () =>
                    {
                        _ParticleExplosion.Restart();
                        _ParticleExplosion.Visible = true;
                    });
                }
            }).OnComplete(() =>
            {
                _HighRollerButton.SetEnabled(_Enabled);
                _OnScreen = true;
            });
        }

        private void AnimateOff()
        {
            _Tweener.TargetCancel(_Anchor);

            _ParticleCallback?.CancelTimer();

            // The button is disabled before the slide-out starts, so it cannot be pressed while
            // leaving.
            _HighRollerButton.SetEnabled(false);

            _Tweener.Tween(_Anchor, new { XOffset = _OffScreenOffsetX}, _SlideAnimationDuration).OnComplete(() =>
            {
                _OnScreen = false;
            });
        }

        public void RegisterListener(IButtonListener listener)
        {
            _Notifier.Register(listener);
        }

        public void DeregisterListener(IButtonListener listener)
        {
            _Notifier.Deregister(listener);
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            // Do nothing.
        }

        public override void Dispose()
        {
            base.Dispose();

            // Deregistering from the service and cancelling the timer stop callbacks into this
            // disposed object.
            _HighRollerService.DeregisterListener(this);
            _ParticleCallback?.CancelTimer();
            _ParticleCallback = null;
        }
    }
}
