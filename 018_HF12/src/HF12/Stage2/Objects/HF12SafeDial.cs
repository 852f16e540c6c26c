/*
 * Drives a safe dial from touch rotation. A TouchRotater reports rotation deltas and press or
 * release events. The dial keeps its sprite rotation wrapped by 2π, tracks the drag direction,
 * plays a throttled click sound, and forwards rotate, press, release and fail-recovery events to
 * its ISafeDialListeners. The arrow shows the allowed direction, and the glow shows the highlight
 * (green) or a failure (red). FailedAttempt locks input for FailSeconds and then restores the
 * previous input state.
 */
#region

using System;
using System.Collections.Generic;
using Core.Common.Objects.Input;
using HF12.Stage2.Interfaces;
using Kraken.Core;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Glide;
using Kraken.Core.Graphics.Sprites;
using OpenTK;
using Core.Interfaces.Core.Audio;
using Core.Interfaces.Core.Listeners;

#endregion

namespace HF12.Stage2.Objects
{
    [ObjectTag("HF12SafeDial")]
    public class HF12SafeDial : CustomObject, ISafeDial, IRotaterListener
    {
        #region readonly variables

        private readonly Sprite _Dial;
        private readonly Sprite _Glow;
        private readonly Sprite _Arrow;

        /// <summary>
        /// TOUCH ROTATOR
        /// </summary>
        private readonly TouchRotater _TouchRotator;

        private readonly Tweener _Tweener = new Tweener();

        /// <summary>
        /// Listeners
        /// </summary>
        private readonly List<ISafeDialListener> _Listeners = new List<ISafeDialListener>();

        #endregion

        #region package Variables

        /// <summary>
        /// The following values are read from the package under the named keys.
        /// </summary>
        [PackageData("ArrowAnimationSeconds")]
        private float _ArrowAnimationSeconds;

        [PackageData("ArrowLeftOffset")]
        private Vector2 _ArrowLeftOffset;

        [PackageData("ArrowRightOffset")]
        private Vector2 _ArrowRightOffset;

        [PackageData("ClickInterval")]
        private float _ClickInterval;

        [PackageData("ClickTolerance")]
        private float _ClickTolerance;

        #endregion

        #region variables

        /// <summary>
        /// Time since the last click sound. Update adds to it each frame, and OnRotationChanged
        /// resets it to zero.
        /// </summary>
        private TimeSpan _LastClick;

        #endregion

        #region properties

        /// <summary>
        /// Rotation is between 0 and 2*PI.
        /// </summary>
        public double Rotation
        {
            // Returns 0 when there is no dial sprite.
            get { return _Dial?.Rotation ?? 0; }
            set
            {
                // A negative value gets one turn added, then the modulo wraps it. For example,
                // -0.5 becomes about 5.783, and 7.0 becomes about 0.717.
                if (value < 0)
                    value += MathHelper.TwoPi;
                value = value % MathHelper.TwoPi;

                _Dial.Rotation = (float) value;

                // Every change made through this setter notifies the listeners, walking backwards
                // so a listener may deregister during the callback.
                for (var i = _Listeners.Count - 1; i >= 0; i--)
                    _Listeners[i].OnDialRotated(this);
            }
        }

        /// <summary>
        /// +1 or -1 while dragging, set from the sign of the last delta, and 0 after release.
        /// </summary>
        public int Direction { get; private set; }

        [PackageData]
        public float FailSeconds { get; set; }

        #endregion

        public HF12SafeDial(ParsedPackage package)
            : base(package)
        {
            _Dial = Get<Sprite>(Name + "-Dial");
            _Glow = Get<Sprite>(Name + "-Glow");
            _Arrow = Get<Sprite>(Name + "-Arrow");

            _ClickSfx = Get<ISoundEffect>(Name + "-DialClick");
            _CorrectSfx = Get<ISoundEffect>(Name + "-DialCorrect");
            _WrongSfx = Get<ISoundEffect>(Name + "-DialWrong");

            _TouchRotator = Get<TouchRotater>();
            _TouchRotator.RegisterListener(this);
        }

        public override void Dispose()
        {
            base.Dispose();
            _Tweener.Dispose();
        }

        #region methods

        public void SetValidDirection(int direction)
        {
            // The arrow shrinks to zero over _ArrowAnimationSeconds, then regrows. A positive
            // direction gives ScaleX 1 with the left offset. Anything else gives ScaleX -1, a
            // horizontal mirror, with the right offset.
            _Tweener.Tween(_Arrow, new {ScaleX = 0, ScaleY = 0}, _ArrowAnimationSeconds, 0).OnComplete(
                () =>
                {
                    var scale = direction > 0 ? 1 : -1;
                    _Arrow.Offset = direction > 0 ? _ArrowLeftOffset : _ArrowRightOffset;
                    _Tweener.Tween(_Arrow, new {ScaleX = scale, ScaleY = 1}, _ArrowAnimationSeconds, 0)
                        .Ease(Ease.BackOut);
                });
        }

        public void Highlight(bool active)
        {
            _Glow.Visible = active;
            // The colour is reset to green every time, which also clears the red left by a
            // failure.
            _Glow.Colour = Colour.Green;
        }

        public void SuccessfulAttempt()
        {
            _CorrectSfx.Play();
            Highlight(active: false);
        }

        public void FailedAttempt()
        {
            _WrongSfx.Play();
            Highlight(active: false);

            // The input state is captured before disabling, so recovery restores whatever it was
            // rather than forcing it on.
            var previouslyEnabled = _TouchRotator.InputEnabled;

            SetEnabled(false);

            _Glow.Visible = true;
            _Glow.Colour = Colour.Red;
            // After FailSeconds the glow is cleared, input is restored, and listeners get
            // OnDialFailRecovered.
            _Tweener.Timer(FailSeconds, 0)
                .OnComplete(
                    () =>
                    {
                        _Glow.Visible = false;
                        _Glow.Colour = Colour.Green;

                        SetEnabled(previouslyEnabled);

                        for (var i = _Listeners.Count - 1; i >= 0; i--)
                            _Listeners[i].OnDialFailRecovered(this);
                    });
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            _LastClick += timeSinceLastUpdate;
        }

        public void SetEnabled(bool toEnable)
        {
            _TouchRotator.InputEnabled = toEnable;
        }

        public void OnVelocityChanged(float velocity) { }

        public void OnRotationChanged(float rotation)
        {
            // Deltas are ignored while input is disabled, for example during the fail lockout.
            if (!_TouchRotator.InputEnabled) return;

            // The second condition reduces to |rotation| > _ClickTolerance. With ClickInterval 0.1
            // and tolerance 0.02, a 0.05 delta 0.15s after the last click plays the sound. A 0.01
            // delta does not.
            if (_LastClick >= TimeSpan.FromSeconds(_ClickInterval)
                && Math.Abs(_Dial.Rotation - (_Dial.Rotation + rotation)) > _ClickTolerance)
            {
                _LastClick = TimeSpan.Zero;
                _ClickSfx.Play();
            }

            Direction = rotation > 0 ? 1 : -1;
            // Going through the setter wraps the value and notifies listeners.
            Rotation += rotation;
        }

        public void OnPressed()
        {
            for (var i = _Listeners.Count - 1; i >= 0; i--)
                _Listeners[i].OnDialPressed(this);
        }

        public void OnReleased()
        {
            Direction = 0;
            _ClickSfx?.Stop();

            for (var i = _Listeners.Count - 1; i >= 0; i--)
                _Listeners[i].OnDialReleased(this);
        }

        public void RegisterListener(ISafeDialListener listener)
        {
            if (_Listeners.Contains(listener))
                return;

            _Listeners.Add(listener);
        }

        public void DeregisterListener(ISafeDialListener listener)
        {
            if (!_Listeners.Contains(listener))
                return;

            _Listeners.Remove(listener);
        }

        public void Reset()
        {
            SetEnabled(false);
            Highlight(false);
            _Arrow.Scale = 0;

            _TouchRotator.SetRotation(0);
            // The rotator's total is assigned directly, not through the setter, so no
            // OnDialRotated fires during a reset.
            _Dial.Rotation = _TouchRotator.TotalRotation;
        }

        #endregion

        #region audio

        private ISoundEffect _ClickSfx;
        private ISoundEffect _CorrectSfx;
        private ISoundEffect _WrongSfx;

        #endregion
    }
}
