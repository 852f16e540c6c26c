/*
 * Scatters one sprite over a rectangle: each cycle moves it to a random whole-number point inside
 * X, Y and Size, tweens it up to full alpha, scale and rotation and back, then waits a random
 * delay. The constructor reads size, timing, repeat and fade settings from the package and can
 * start the glint at once. Update spins the sprite continuously, and registered IGlintListener
 * objects hear of each repeat and of completion.
 */
using System;
using Core.Interfaces.Core.Effects;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Glide;
using Kraken.Core.Graphics.Sprites;
using OpenTK;

namespace Core.Common.Objects.Animations
{
    [ObjectTag("Glint")]
    public sealed class Glint : CustomObject, IGlint
    {
        private static readonly Random _Random = new Random();

        /// <summary>
        /// Size is stored as the object's Width and Height, which GetNextPosition uses as the
        /// rectangle's extent.
        /// </summary>
        public Vector2 Size
        {
            get => new Vector2(Width, Height);
            set
            {
                Width = value.X;
                Height = value.Y;
            }
        }

        public int Repeats { get; set; }
        public Vector2 DelayRange { get; set; }
        public bool ShouldFade { get; set; }

        private readonly Tweener _Tweener = new Tweener(true);

        private readonly Sprite _Sprite;
        private readonly float _AnimateSeconds;
        private readonly double _RotationMultiplier;
        private int _CurrentRepeat;

        public Glint(ParsedPackage package) : base(package)
        {
            // ScaledSize multiplies the sprite's own width and height below; for example, 0.5
            // turns a 40 × 40 sprite into 20 × 20. It leaves Size unchanged.
            float scaledSize = GetValue<float>("ScaledSize");
            Size = GetValue<Vector2>("Size");
            _AnimateSeconds = package.TryGetValue("AnimateSeconds", out float seconds) ? seconds : 0.33f;
            _RotationMultiplier = package.TryGetValue("RotationMultipler", out double multiplier) ? multiplier : 2;
            _Sprite = Get<Sprite>();
            // The sprite takes the object's Z, so it draws at the same depth.
            _Sprite.Z = Z;

            _Sprite.Width *= scaledSize;
            _Sprite.Height *= scaledSize;
            Repeats = base.GetValue<int>("Repeats");
            if (package.TryGetValue("Delay", out Vector2 pos))
            {
                DelayRange = pos;
            }
            else
            {
                DelayRange = new Vector2(base.GetValue<float>("Delay"), 0);
            }

            ShouldFade = base.GetValue<bool>("Fade");
            if (base.GetValue<bool>("Play") || base.GetValue<bool>("Playing"))
            {
                Start();
            }
        }

        #region IGlint

        /// <summary>
        /// Both the sprite's targeted tweens and all other tweener work are cancelled, so a restart
        /// never overlaps an earlier cycle or delay timer.
        /// </summary>
        public void Start()
        {
            _Sprite.Visible = true;
            _CurrentRepeat = 0;
            _Tweener.TargetCancel(_Sprite);
            _Tweener.Cancel();
            Animate(ShouldFade);
        }

        /// <summary>
        /// Hides the sprite and drops pending tweens without telling listeners.
        /// </summary>
        public void Stop()
        {
            _Sprite.Visible = false;
            _Tweener.TargetCancel(_Sprite);
            _Tweener.Cancel();
        }

        #endregion

        private void Animate(bool shouldFade)
        {
            _Sprite.Position = GetNextPosition();
            _Sprite.Scale = 0;
            if (shouldFade)
            {
                _Sprite.Alpha = 0;
            }

            // Reflect with Repeat(1) plays the tween out and then back, so a cycle takes about
            // twice _AnimateSeconds.
            _Tweener.Tween(
                    _Sprite,
                    new {Alpha = 1f, Scale = 1f, Rotation = 1f},
                    _AnimateSeconds
                )
                .Reflect()
                .Repeat(1)
                .OnComplete(() =>
                {
                    // A negative Repeats loops forever. Otherwise Repeats + 1 cycles play before
                    // GlintCompleted; for example, 2 gives three cycles.
                    if (Repeats >= 0 && ++_CurrentRepeat > Repeats)
                    {
                        for (int i = _Listeners.Count - 1; i >= 0; i--)
                        {
                            _Listeners[i].GlintCompleted();
                        }

                        return;
                    }

                    // The wait is DelayRange.X plus a random share of DelayRange.Y seconds.
                    float delayTime = (float) (_Random.NextDouble() * DelayRange.Y) + DelayRange.X;
                    _Tweener.Timer(delayTime)
                        .OnComplete(() =>
                        {
                            // Listeners are notified from last to first, so one can deregister
                            // itself during the call.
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
        /// Random.Next excludes its upper bound and the casts truncate, so X = 10 with Size.X = 20
        /// yields 10 to 29. When both bounds truncate to the same value, that value is returned.
        /// </summary>
        private Vector2 GetNextPosition()
        {
            return new Vector2(_Random.Next((int) X, (int) (X + Size.X)), _Random.Next((int) Y, (int) (Y + Size.Y)));
        }

        /// <summary>
        /// At the default multiplier of 2 the sprite turns by 2π per second.
        /// </summary>
        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            _Sprite.Rotation += (float) (timeSinceLastUpdate.TotalSeconds * Math.PI * _RotationMultiplier);
        }

        public override void Dispose()
        {
            _Tweener.Dispose();
            base.Dispose();
        }
        #region IGlint
        private readonly System.Collections.Generic.List<IGlintListener> _Listeners =
            new System.Collections.Generic.List<IGlintListener>();

        /// <summary>
        /// Duplicate registrations are ignored, and deregistering an unknown listener does nothing.
        /// </summary>
        public void RegisterListener(IGlintListener listener)
        {
            if (_Listeners.Contains(listener))
            {
                return;
            }

            _Listeners.Add(listener);
        }

        public void DeregisterListener(IGlintListener listener)
        {
            if (!_Listeners.Contains(listener))
            {
                return;
            }

            _Listeners.Remove(listener);
        }
        #endregion
    }
}
