/*
 * Moves a tutorial hand sprite back and forth between two points read from the package, with an
 * optional smoke effect. Each point is a package offset, added to the absolute position of an
 * optional named anchor when one is given. The constructor parks the hand's anchor at the start
 * point. Start launches a looping tween of that anchor, and Stop or Reset cancels it.
 */
using HeistCore.Interfaces.Tutorial.PointHand;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.Events;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Glide;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Layout;
using OpenTK;
using System;
using Logger = Kraken.Core.ErrorManagement.Logger;

namespace HeistCore.Information.Hands
{
    [ObjectTag("PointHand")]
    public sealed class PointHand : CustomObject, IPointHand
    {
        /// <summary>
        /// The hand sprite is parented to this anchor, so moving the anchor moves the hand, whether
        /// the move is a direct assignment or the tweener.
        /// </summary>
        private readonly Anchor _Anchor;
        private readonly Sprite _Hand;
        private readonly AnimSprite _Effect;
        private readonly Tweener _Tweener = new Tweener();
        /// <summary>
        /// Both anchors are optional; when one is absent, the matching position is used as an
        /// absolute coordinate.
        /// </summary>
        private Anchor _StartAnchor, _EndAnchor;
        public Vector2 StartPosition { get; private set; }
        public Vector2 EndPosition { get; private set; }
        public TimeSpan TravelTime { get; private set; }

        public PointHand(ParsedPackage package) : base(package, true, false)
        {
            _Anchor = Anchor.GetAnchorByName(GetValue<string>("AnchorName"));

            StartPosition = GetValue<Vector2>("Start");
            _StartAnchor = package.TryGetValue("Start-Anchor", out string name) ? Anchor.GetAnchorByName(name) : null;

            EndPosition = GetValue<Vector2>("End");
            _EndAnchor = package.TryGetValue("End-Anchor", out name) ? Anchor.GetAnchorByName(name) : null;

            TravelTime = TimeSpan.FromSeconds(GetValue<float>("TravelTime"));
            // A zero or negative travel time from the package falls back to one second.
            if (TravelTime <= TimeSpan.Zero)
            {
                TravelTime = TimeSpan.FromSeconds(1);
            }

            _Hand = Get<Sprite>(Name + "-Hand");
            _Hand.ParentAnchor = _Anchor;
            _Effect = Get<AnimSprite>(Name + "-SmokeEffect");
            if (_Effect != null)
            {
                // Detached from the hand's anchor so the smoke stays where it was placed instead
                // of following the hand.
                _Effect.ParentAnchor = null;
            }
            else
            {
                Logger.Log(Logger.LogType.WARNING, "No SmokeEffect supplied for " + GetType().Name + " < " + Name + " >");
            }
            // For example, a start anchor at (100, 50) with Start (10, 0) places the hand at (110,
            // 50); without a start anchor it sits at (10, 0).
            _Anchor.Position = (_StartAnchor?.GetAbsolutePosition() ?? Vector2.Zero) + StartPosition;
        }

        public void Reset()
        {
            _Tweener.Cancel();
            _Anchor.Position = (_StartAnchor?.GetAbsolutePosition() ?? Vector2.Zero) + StartPosition;
            if (_Effect != null)
            {
                _Effect.CurrentFrame = 0;
            }
            Visible = false;
        }

        public void Start()
        {
            _Anchor.Position = (_StartAnchor?.GetAbsolutePosition() ?? Vector2.Zero) + StartPosition;
            if (_Effect != null)
            {
                // The effect is positioned after the anchor has been reset, so the smoke appears
                // at the start point.
                _Effect.Position = _Anchor.Position + _Effect.Offset;
                _Effect.Visible = true;
                _Effect.Restart();
            }
            Vector2 global = (_EndAnchor?.GetAbsolutePosition() ?? Vector2.Zero) + EndPosition;
            // Glide's Reflect and Repeat turn the move into an endless ping-pong between start and
            // end, each leg taking TravelTime.
            _Tweener.Tween(_Anchor, new { Position = global }, (float)TravelTime.TotalSeconds)
                    .Reflect().Repeat();
            _Hand.Visible = true;
        }

        public void Stop()
        {
            _Tweener.Cancel();
            // Smoke plays only if the hand was showing, so stopping a hidden hand emits nothing.
            if (_Hand.Visible && _Effect != null)
            {
                _Effect.Visible = true;
                _Effect.Position = _Anchor.Position + _Effect.Offset;
                _Effect.Restart();
            }
            _Hand.Visible = false;
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {

        }
    }
}
