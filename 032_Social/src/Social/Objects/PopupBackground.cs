/*
 * Drives a popup background made of two sprites, a main background and a top strip, both found by
 * name fragment in the loaded package. Each scale or origin change is applied to both sprites
 * together so they stay aligned. Once a resizer is supplied, a positive height difference turns on
 * clipping of the main background and shows the top strip. Later scale changes then recompute the
 * clip rectangle from that resizer.
 */
using Core.Common.Helper;
using Core.Interfaces.Core;
using Core.Interfaces.UI.Popups;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.Graphics.Sprites;
using OpenTK;
using Social.Interfaces.Objects;
using System;
using Kraken.Core.GameLogic;

namespace Social.Objects
{
    [ObjectTag("SocialPopupBackground")]
    public sealed class PopupBackground : CustomObject, IPopupBackground, IScaleOrigin
    {
        private readonly Sprite _Background;
        private readonly Sprite _BackgroundTop;
        private Vector2 _ScaleOrigin;
        private Vector2 _Scale;
        private IPopupResizer _Resizer;

        /// <summary>
        /// Reading it returns only the X factor, while setting it scales both axes equally.
        /// </summary>
        public float Scale
        {
            get => _Scale.X;
            set
            {
                _Scale = new Vector2(value, value);
                ApplyScale();
            }
        }

        public float ScaleX
        {
            get => _Scale.X;
            set
            {
                _Scale = new Vector2(value, _Scale.Y);
                ApplyScale();
            }
        }

        public float ScaleY
        {
            get => _Scale.Y;
            set
            {
                _Scale = new Vector2(_Scale.X, value);
                ApplyScale();
            }
        }

        public Vector2 ScaleOrigin
        {
            get => _ScaleOrigin;
            set
            {
                _ScaleOrigin = value;
                _Background.ScaleOrigin = value;
                _BackgroundTop.ScaleOrigin = value;
            }
        }

        public PopupBackground(ParsedPackage package) : base(package, true)
        {
            // Starts at unit scale, so setting only ScaleX or ScaleY leaves the other axis at 1.
            _Scale = Vector2.One;
            _Background = Get<Sprite>(s => s.Name.Contains("MainBackground"));
            _BackgroundTop = Get<Sprite>(s => s.Name.Contains("BackgroundTop"));
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {

        }

        public void SetResizer(IPopupResizer resizer)
        {
            _Resizer = resizer;
            // Clip bounds are not computed here; they come from the next scale assignment through
            // ApplyScale.
            _Background.ClipperState = resizer.HeightDifference > 0;
            _BackgroundTop.Visible = resizer.HeightDifference > 0;
        }

        private void ApplyScale()
        {
            _Background.ScaleX = _Scale.X;
            _Background.ScaleY = _Scale.Y;
            _BackgroundTop.ScaleX = _Scale.X;
            _BackgroundTop.ScaleY = _Scale.Y;
            // Without a resizer, only the sprites are scaled and the clip bounds stay as they are.
            if (_Resizer == null) return;

            // The clip rectangle's top edge drops by the scaled height difference. With a
            // difference of 40 and a ScaleY of 0.5, it starts 20 units below the background's
            // top-left and matches the scaled background's size.
            _Background.ClipperBounds = new Vector4(_Background.TopLeft.X,
                                                    _Background.TopLeft.Y + (_Resizer.HeightDifference * _Scale.Y),
                                                    _Background.Width * _Scale.X, _Background.Height * _Scale.Y);
        }

        public void SetWorldScaleOrigin(Vector2 worldOrigin)
        {
            // This is the same field the ScaleOrigin getter reads, so that getter then returns
            // this world origin.
            _ScaleOrigin = worldOrigin;
            _Background.SetWorldScaleOrigin(worldOrigin);
            _BackgroundTop.SetWorldScaleOrigin(worldOrigin);
        }
    }
}
