/*
 * Tutorial tap hand that places a named layout anchor from package data and shows an animated hand
 * at it, with an optional smoke effect. Position reads and writes the anchor rather than this
 * object. Start and Stop are guarded by _Playing, so repeated calls do nothing: Start shows and
 * restarts both animations, and Stop replays the effect but hides and halts the hand. Reset hides
 * both sprites without changing _Playing.
 */
using System;
using HeistCore.Interfaces.Tutorial.TapHand;
using Kraken.Core;
using Kraken.Core.Assets;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.ErrorManagement;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Layout;
using OpenTK;
using Core.Interfaces.Core;

namespace HeistCore.Information.Hands
{
    [ObjectTag("TapHand")]
    public sealed class TapHand : CustomObject, ITapHand
    {
        private readonly Anchor _Anchor;


        private readonly AnimSprite _Hand;
        private readonly AnimSprite _Effect;

        public override Vector2 Position
        {
            get { return _Anchor.Position; }
            set { _Anchor.Position = value; }
        }

        public override Vector2 Offset
        {
            get { return base.Offset; }
            set { base.Offset = value; }
        }

        public TapHand(ParsedPackage package) : base(package) {
            _Anchor = Anchor.GetAnchorByName(GetValue<string>("AnchorName"));

            Vector2 offset;
            // An Offset entry takes precedence over Position, and with Offset-Anchor it becomes
            // relative to that anchor. For example, an offset of (10, 0) with the anchor at (100,
            // 50) places this anchor at (110, 50).
            if(package.TryGetValue("Offset", out offset))
            {
                string anchorName;
                if(package.TryGetValue("Offset-Anchor", out anchorName))
                    offset += Anchor.GetAnchorByName(anchorName).GetAbsolutePosition();

                _Anchor.Position = offset;
            }
            else
            {
                Vector2 position;
                if(package.TryGetValue("Position", out position))
                    _Anchor.Position = position;
            }


            // Sprites are found by this object's name plus a fixed suffix. The smoke effect may be
            // missing, and every later use of it checks for null, but the hand is used unchecked.
            _Hand = Get<AnimSprite>(Name + "-AnimTapHand");
            _Effect = Get<AnimSprite>(Name + "-SmokeEffect");

            if (_Effect == null)
                Logger.Log(Logger.LogType.WARNING, "No SmokeEffect supplied for " + GetType().Name + " < " + Name + " >");
            
            _Hand.RotationOrigin = _Hand.RotationOrigin;

            if (_Effect != null)
                _Effect.RotationOrigin = _Hand.RotationOrigin;
        }


        public override void Update(TimeSpan timeSinceLastUpdate)
        {}

        public void Start()
        {
            if (_Playing)
                return;

            _Playing = true;

            if (_Effect != null)
            {
                // The effect is placed from the anchor's current absolute position plus its own
                // offset, so moves of the anchor after construction are followed.
                _Effect.Position = _Anchor.GetAbsolutePosition() + _Effect.Offset;
                _Effect.Visible = true;
                _Effect.Restart();
            }
            _Hand.Visible = true;
            _Hand.Restart();
        }

        public void Stop()
        {
            if (!_Playing)
                return;

            _Playing = false;

            if (_Effect != null)
            {
                // Stopping replays the smoke effect at the anchor while hiding the hand.
                _Effect.Position = _Anchor.GetAbsolutePosition() + _Effect.Offset;
                _Effect.Visible = true;
                _Effect.Restart();
            }
            _Hand.Visible = false;
            _Hand.Playing = false;
        }

        public void Reset()
        {
            if (_Effect != null)
                _Effect.Visible = false;
            _Hand.Visible = false;
            _Hand.Playing = false;
        }

        private bool _Playing;
    }
}
