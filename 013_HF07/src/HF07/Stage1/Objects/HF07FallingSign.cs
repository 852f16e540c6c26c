/*
 * Drives a sign sprite that reacts to a running count of hits: at SwingCount hits it tilts and
 * then swings back and forth without end, and at DropCount hits it slides away by one screen
 * height. All motion runs through one Tweener, so Drop and Reset cancel whatever swing is in
 * progress before changing the sprite. The sprite's offset and rotation are captured once at
 * construction, and Reset restores them along with the hit count and the dropped flag.
 */
using System;
using Core.Common.Helper;
using Core.Interfaces.Core;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.Graphics.Glide;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.GameLogic;
using Kraken.Core.Layout;
using OpenTK;

namespace HF07.Stage1.Objects
{
    [ObjectTag("FallingSign")]
    public class HF07FallingSign : CustomObject, IResettable
    {
        public int SwingCount { get; set; }
        public int DropCount { get; set; }
        public bool Dropped { get; private set; }
        /// <summary>
        /// Holds every tween on the sign, so one Cancel call stops the whole swing chain.
        /// </summary>
        private readonly Tweener _Tweener = new Tweener(true);
        private int _HitCount;
        private readonly Vector2 _StartOffset;
        private readonly float _StartRotation;
        private readonly Sprite _Sign;
        private readonly float _FirstRotation;
        private readonly float _FirstRotationSeconds;
        private readonly float _SwingRotation;
        private readonly float _SwingSeconds;
        private readonly float _FullSwingSeconds;
        private readonly float _FallSeconds;

        /// <summary>
        /// Optional package values override the defaults below; the start offset and rotation are
        /// captured after the sprite is fetched and are what Reset returns to.
        /// </summary>
        public HF07FallingSign(ParsedPackage package) : base(package, true, false)
        {
            SwingCount = GetValue<int>(nameof(SwingCount));
            DropCount = GetValue<int>(nameof(DropCount));
            _FirstRotation = package.TryGetValue("FirstRotation", out float fr) ? fr : 1.5f;
            _FirstRotationSeconds = package.TryGetValue("FirstRotationSeconds", out float frs) ? frs : 0.3f;
            _SwingRotation = package.TryGetValue("SwingRotation", out float sr) ? sr : 0.2f;
            _SwingSeconds = package.TryGetValue("SwingSeconds", out float ss) ? ss : 0.16f;
            _FullSwingSeconds = package.TryGetValue("FullSwingSeconds", out float fss) ? fss : 1.8f;
            _FallSeconds = package.TryGetValue("FallSeconds", out float fs) ? fs : 0.3f;
            _Sign = Get<Sprite>();
            _StartOffset = _Sign.Offset;
            _StartRotation = _Sign.Rotation;
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }

        /// <summary>
        /// The count is compared for equality, so each threshold fires once, and hits past
        /// DropCount do nothing; when SwingCount equals DropCount only the swing starts.
        /// </summary>
        public void Hit()
        {
            _HitCount++;
            if (_HitCount == SwingCount)
            {
                StartHangingOff();
            }
            else if (_HitCount == DropCount)
            {
                Drop();
            }
        }

        /// <summary>
        /// Repeat calls are no-ops until Reset clears Dropped.
        /// </summary>
        public void Drop()
        {
            if (Dropped)
            {
                return;
            }
            Dropped = true;
            // Stops the endless swing so it no longer drives the rotation while the sign falls.
            _Tweener.Cancel();

            var container = Container.GetContainerByName("ScreenContainer");
            // The target is relative to the current offset, e.g. offset (10, 50) with a container
            // height of 720 tweens to (10, 770) over _FallSeconds.
            _Tweener.Tween(_Sign, new { Offset = _Sign.Offset + new Vector2(0, container.Height) }, _FallSeconds);
        }

        /// <summary>
        /// Three chained tweens, each started from the previous one's completion: tilt to
        /// _FirstRotation, overshoot by _SwingRotation, then swing between the two extremes
        /// forever. With the defaults that is 1.5 in 0.3s, 1.7 in 0.16s, then 1.7 to 1.3 and back
        /// in 1.8s legs with quadratic easing.
        /// </summary>
        private void StartHangingOff()
        {
            _Tweener
                .Tween(_Sign, new { Rotation = _FirstRotation }, _FirstRotationSeconds)
                .OnComplete(() =>
                {
                    _Tweener
                        .Tween(_Sign, new { Rotation = _FirstRotation + _SwingRotation }, _SwingSeconds)
                        .OnComplete(() =>
                        {
                            _Tweener
                                .Tween(_Sign, new { Rotation = _FirstRotation - _SwingRotation }, _FullSwingSeconds)
                                .Reflect().Repeat().Ease(Ease.QuadInOut);
                        });
                });
        }

        public override void Dispose()
        {
            base.Dispose();
            _Tweener.Dispose();
        }

        public void Reset()
        {
            Dropped = false;
            _HitCount = 0;
            // Cancelling first keeps a running tween from overwriting the restored values on its
            // next step.
            _Tweener.Cancel();
            _Sign.Offset = _StartOffset;
            _Sign.Rotation = _StartRotation;
        }
    }
}
