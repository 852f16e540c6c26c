/*
 * Draws a rope hanging from an anchor with a hook at its free end. Each frame the rope is resized
 * to Length, and the hook is positioned at the rope's rotated tip. Swing starts or cancels a
 * pendulum tween on both sprites, and Rotation sets both together.
 */
using System;
using Core.Common.Objects;
using Kraken.Core;
using Core.Interfaces;
using Core.Interfaces.Core;
using HF09.Stage1.Interfaces;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Glide;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Layout;
using OpenTK;

namespace HF09.Stage1.Objects
{
    [ObjectTag("HF09Stage1HelicopterRope")]
    public sealed class HF09Stage1HelicopterRope : CustomObject, IStage1HelicopterRope
    {
        private readonly Anchor _BottomRopeAnchor;
        private readonly Sprite _Rope;
        private readonly Sprite _Hook;
        private readonly Tweener _Tweener;
        private bool _Swinging;
        public IStage1Statue Statue { get; set; }
        public float MaxRotation { get; set; }

        public float Rotation
        {
            get => _Rope.Rotation;
            set
            {
                _Rope.Rotation = value;
                _Hook.Rotation = value;
            }
        }
        public TimeSpan RotationTime { get; set; }
        public float Length { get; set; }

        public HF09Stage1HelicopterRope(ParsedPackage package) : base(package)
        {
            _Tweener = new Tweener();
            var parent = Get<Anchor>($"{Name}-Anchor");
            // The hook is parented to this anchor so it follows the moving tip; the anchor's
            // offset is recomputed in Update.
            Add(_BottomRopeAnchor = new Anchor($"{Name}-BottomRopeAnchor", parent, 0, 0));
            _Rope = Get<Sprite>($"{Name}-Rope");
            var ropeWidth = _Rope.Height;
            Length = GetValue<float>("RopeLength");
            _Rope.Size = new Vector2(_Rope.Width, Length);
            _Hook = Get<Sprite>($"{Name}-Hook");
            _Hook.ParentAnchor = _BottomRopeAnchor;
            // The rope starts tilted at MaxRotation, so the swing tween begins from one extreme.
            MaxRotation = Rotation = GetValue<float>("MaxRotation");
            RotationTime =
                TimeSpan.FromSeconds(package.TryGetValue("RotationTime", out float time) ? time : 1f);
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            // Length is applied every frame, so tweening Length, as LowerHook does, animates the
            // rope.
            _Rope.Size = new Vector2(_Rope.Width, Length);
            // Places the tip at distance Length along the rotated rope, with Math.Sin treating
            // rotation as radians. For example, rotation 0 and length 100 gives (0, 100), straight
            // down.
            _BottomRopeAnchor.Offset = new Vector2(-(float) Math.Sin(_Rope.Rotation) * Length,
                (float) Math.Cos(_Rope.Rotation) * Length);
        }

        public void Swing(bool active)
        {
            // Repeating the current state is ignored, which avoids stacking duplicate swing
            // tweens.
            if (active == _Swinging) return;
            float time = (float) RotationTime.TotalSeconds;
            if (active)
            {
                // Reflected, repeating tweens toward -MaxRotation swing the sprites back and forth
                // between the starting angle and its mirror.
                _Tweener.Tween(_Hook, new {Rotation = -MaxRotation}, time).Ease(Ease.QuadInOut).Repeat().Reflect();
                _Tweener.Tween(_Rope, new {Rotation = -MaxRotation}, time).Ease(Ease.QuadInOut).Reflect().Repeat();
            }
            else
            {
                // Cancels every tween on this rope's tweener, leaving the sprites at whatever
                // angle they had reached.
                _Tweener.Cancel();
            }

            _Swinging = active;
        }

        /// <summary>
        /// Rotation is zeroed but Length is kept; the helicopter sets Length itself on reset.
        /// </summary>
        public void Reset()
        {
            _Tweener.Cancel();
            _Rope.Rotation = 0f;
            _Hook.Rotation = 0f;
            _Swinging = false;
        }
    }
}
