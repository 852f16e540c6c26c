/*
 * Models a rope hanging from a helicopter: the rope sprite is sized to a configured length, and a
 * child anchor at its lower end carries the hook sprite and, once assigned, a statue. Each Update
 * moves that lower-end anchor according to the rope's rotation, so setting Rotation swings the
 * hook and any attached statue with it. Reset returns the rope and hook to zero rotation.
 */
using System;
using Core.Interfaces.Core;
using HF09.Stage2.Interfaces;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Glide;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Layout;
using OpenTK;

namespace HF09.Stage2.Objects
{
    [ObjectTag("HF09Stage2HelicopterRope")]
    public sealed class HF09Stage2HelicopterRope : CustomObject, IStage2HelicopterRope, IResettable
    {
        private readonly Anchor _Anchor;
        private readonly Anchor _BottomRopeAnchor;
        private readonly Sprite _Rope;
        private readonly Sprite _Hook;
        private IStage2Statue _Statue;

        private readonly Tweener _Tweener = new Tweener(true);

        public HF09Stage2HelicopterRope(ParsedPackage package) : base(package)
        {
            _Anchor = Get<Anchor>(Name + "-Anchor");
            // The bottom anchor starts at offset zero on the main anchor; Update moves it to the
            // rope's end.
            Add(_BottomRopeAnchor = new Anchor(Name + "-BottomRopeAnchor", _Anchor, 0, 0));
            _Rope = Get<Sprite>(Name + "-Rope");

            Length = GetValue<float>("RopeLength");
            _Rope.Size = new Vector2(_Rope.Width, Length);

            _Hook = Get<Sprite>(Name + "-Hook");
            _Hook.ParentAnchor = _BottomRopeAnchor;

            // SwingValue is in seconds; if the package lacks it, RotationTime falls back to one
            // second.
            RotationTime = TimeSpan.FromSeconds(package.TryGetValue<float>("SwingValue", out float result) ? result : 1f);
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            _Rope.Size = new Vector2(_Rope.Width, Length);
            // Puts the rope end on a circle of radius Length around the main anchor: rotation 0
            // gives (0, Length), and rotation π/2 gives (-Length, 0).
            _BottomRopeAnchor.Offset = new Vector2(-(float)Math.Sin(_Rope.Rotation) * Length, (float)Math.Cos(_Rope.Rotation) * Length);
        }

        public IStage2Statue Statue
        {
            get => _Statue;
            set
            {
                _Statue = value;
                // The statue's absolute position is read before reparenting, so the offset below
                // keeps the statue where it was instead of snapping it to the hook.
                Vector2 desiredStart = _Statue.Anchor?.GetAbsolutePosition() ?? Vector2.Zero;
                Vector2 start = _BottomRopeAnchor.GetAbsolutePosition();
                Vector2 delta = desiredStart - start;

                _Statue.Anchor.ParentAnchor = _BottomRopeAnchor;
                _Statue.Offset = delta;
            }
        }
        public float MaxRotation { get; set; }

        public float Rotation
        {
            get => _Rope.Rotation;
            // Rope and hook share one angle; the hook's position follows only after the next
            // Update moves the bottom anchor.
            set
            {
                _Rope.Rotation = value;
                _Hook.Rotation = value;
            }
        }
        public TimeSpan RotationTime { get; set; }
        public float Length { get; set; }

        public void Swing(bool active)
        {

        }

        public void Reset()
        {
            _Tweener.Cancel();
            _Rope.Rotation = _Hook.Rotation = 0f;
        }
    }
}
