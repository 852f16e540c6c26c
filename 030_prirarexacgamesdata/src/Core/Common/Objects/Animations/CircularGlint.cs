/*
 * Shows one sprite that keeps popping up at random angles on a circle around a centre offset. Each
 * cycle tweens it up to full alpha, scale and rotation and back again, then waits a random delay
 * before starting the next cycle. The constructor reads its settings from the package and can
 * start it straight away. Update spins the sprite continuously, and registered IGlintListener
 * objects are told of each repeat and of completion.
 */
using System;
using Core.Interfaces.Core.Effects;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Glide;
using Kraken.Core.Graphics.Sprites;
using OpenTK;

namespace Core.Common.Objects.Animations
{
    [ObjectTag("CircularGlint")]
    public sealed class CircularGlint : CustomObject, IGlint
    {
        private static readonly Random _Random = new Random();

        public Vector2 Size { get; set; }
        public int Repeats { get; set; }
        public Vector2 DelayRange { get; set; }
        public bool ShouldFade { get; set; }

        private readonly Tweener _Tweener = new Tweener(true);

        private readonly double _MinRotation;
        private readonly double _RotationRange;

        private readonly Vector2 _Center;
        private readonly float _Radius;

        private readonly Sprite _Sprite;
        private readonly float _AnimateSeconds;
        private readonly double _RotationMultiplier;
        private int _CurrentRepeat;

        public CircularGlint(ParsedPackage package) : base(package)
        {
            base.GetValue<float>("ScaledSize");
            // Without AnimateSeconds each tween leg takes 0.33 seconds. Without RotationMultipler
            // the value is 2, which Update uses as a multiple of π per second.
            _AnimateSeconds = package.TryGetValue("AnimateSeconds", out float seconds) ? seconds : 0.33f;
            _RotationMultiplier = package.TryGetValue("RotationMultipler", out double multiplier) ? multiplier : 2;
            _Sprite = base.Get<Sprite>();

            Repeats = base.GetValue<int>("Repeats");
            // Delay can be a Vector2 holding a minimum and a random extra, in seconds, or a single
            // float that becomes a fixed delay.
            if (package.TryGetValue("Delay", out Vector2 pos))
            {
                DelayRange = pos;
            }
            else
            {
                DelayRange = new Vector2(base.GetValue<float>("Delay"), 0);
            }

            ShouldFade = base.GetValue<bool>("Fade");

            _Radius = base.GetValue<float>("Radius");
            _MinRotation = base.GetValue<float>("MinRotation");
            _RotationRange = base.GetValue<float>("RotationRange");
            _Center = base.GetValue<Vector2>("CenterOffset");
            // Either the Play or the Playing flag starts the glint during construction, so every
            // field above must already be set.
            if (base.GetValue<bool>("Play") || base.GetValue<bool>("Playing"))
            {
                Start();
            }
        }

        #region IGlint

        /// <summary>
        /// Cancelling first drops any tween or delay timer left from an earlier run, so two cycles
        /// never chain at once.
        /// </summary>
        public void Start()
        {
            _Tweener.Cancel();
            _Sprite.Visible = true;
            _CurrentRepeat = 0;
            Animate(ShouldFade);
        }

        #endregion

        /// <summary>
        /// Adds TotalSeconds × π × multiplier each frame, which is 2π per second at the default of
        /// 2, on top of the tweened rotation.
        /// </summary>
        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            _Sprite.Rotation += (float)(timeSinceLastUpdate.TotalSeconds * Math.PI * _RotationMultiplier);
        }

        public void Stop()
        {
            _Sprite.Visible = false;
            _Tweener.Cancel();
        }

        private void Animate(bool shouldFade)
        {
            _Sprite.Offset = GetNextOffset();
            _Sprite.Scale = 0;
            if (shouldFade)
            {
                _Sprite.Alpha = 0;
            }

            // Reflect with Repeat(1) plays the tween out and then back in reverse, so one cycle
            // takes about twice _AnimateSeconds.
            _Tweener.Tween(
                   _Sprite,
                   new {Alpha = 1f, Scale = 1f, Rotation = 1f},
                   _AnimateSeconds
               )
               .Reflect()
               .Repeat(1)
               .OnComplete(() =>
               {
                   // A negative Repeats loops forever, and short-circuiting then leaves
                   // _CurrentRepeat at 0. With Repeats = 2 the third completion makes the count 3
                   // > 2, so three cycles play. The sprite is not hidden here.
                   if (Repeats >= 0 && ++_CurrentRepeat > Repeats)
                   {
                       // Going from last to first lets a listener deregister itself during the
                       // call without another listener being skipped.
                       for (int i = _Listeners.Count - 1; i >= 0; i--)
                       {
                           _Listeners[i].GlintCompleted();
                       }

                       return;
                   }

                   // For a DelayRange of (0.5, 1) the wait falls between 0.5 and 1.5 seconds.
                   float delayTime = (float)(_Random.NextDouble() * DelayRange.Y) + DelayRange.X;
                   _Tweener.Timer(delayTime)
                           .OnComplete(() =>
                           {
                               for (int i = _Listeners.Count - 1; i >= 0; i--)
                               {
                                   _Listeners[i].GlintRepeated(_CurrentRepeat);
                               }

                               //repeat the animation when delay is over
                               Animate(shouldFade);
                           });
               });
        }

        /// <summary>
        /// Picks an angle from MinRotation to MinRotation + RotationRange and places the point
        /// Radius away from _Center. Angle 0 gives (0, -Radius) and π/2 gives (Radius, 0).
        /// </summary>
        private Vector2 GetNextOffset()
        {
            double minRot = _MinRotation + (_Random.NextDouble() * (_RotationRange));
            return _Center + new Vector2(_Radius * (float)Math.Sin(minRot), -_Radius * (float) Math.Cos(minRot));
        }

        #region IGlint

        private readonly System.Collections.Generic.List<IGlintListener> _Listeners =
            new System.Collections.Generic.List<IGlintListener>();

        /// <summary>
        /// Registering the same listener twice is ignored, so each listener hears each event once.
        /// </summary>
        public void RegisterListener(IGlintListener listener)
        {
            if (_Listeners.Contains(listener))
            {
                return;
            }

            _Listeners.Add(listener);
        }

        /// <summary>
        /// Removing a listener that was never registered does nothing.
        /// </summary>
        public void DeregisterListener(IGlintListener listener)
        {
            if (!_Listeners.Contains(listener))
            {
                return;
            }

            _Listeners.Remove(listener);
        }

        #endregion

        public override void Dispose()
        {
            _Tweener.Dispose();
            base.Dispose();
        }
    }
}
