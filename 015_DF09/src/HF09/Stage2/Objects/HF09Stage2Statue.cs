/*
 * Shows a statue as two sprites found by name, a main one and a glowing one, and swaps between
 * them when the glow is switched on or off. Both sprites are parented to a shared named anchor,
 * and the statue's offset is read from and written to that anchor when there is one.
 */
using System;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Layout;
using OpenTK;
using HF09.Stage2.Interfaces;

namespace HF09.Stage2.Objects
{
    [ObjectTag("HF09Stage2Statue")]
    public sealed class HF09Stage2Statue : CustomObject, IStage2Statue
    {
        private readonly Sprite _Main;
        private readonly Sprite _Glow;
        private Anchor _Anchor;

        public Anchor Anchor
        {
            get => _Anchor;
            set
            {
                _Anchor = value;
                // The anchor is stored even when a sprite is missing, so Offset still goes through
                // it.
                if (null == _Main || null == _Glow)
                    return;

                _Main.ParentAnchor = _Glow.ParentAnchor = value;
            }
        }

        public override Vector2 Offset
        {
            get => Anchor?.Offset ?? base.Offset;
            set
            {
                if (null != Anchor)
                    Anchor.Offset = value;
                else
                    base.Offset = value;
            }
        }

        public HF09Stage2Statue(ParsedPackage package) : base(package)
        {
            _Main = Get<Sprite>($"{Name}-Main");
            _Glow = Get<Sprite>($"{Name}-Glow");
            // Runs after both sprites are fetched, so the setter can reparent them.
            Anchor = Anchor.GetAnchorByName($"{Name}-Anchor", true);
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {

        }

        public void SetIdle(bool active) { }

        public void SetGlow(bool active)
        {
            // Exactly one of the two sprites is visible at a time.
            _Main.Visible = !active;
            _Glow.Visible = active;
        }
    }
}
