/*
 * Scales and clips a popup's two background sprites, a main background and a top piece, as one
 * unit. Scale setters store the factor and push it to both sprites through ApplyScale, and the
 * scale-origin members forward the origin to both as well. SetResizer decides from the resizer's
 * height difference whether the main background is clipped and the top piece shown. Once a resizer
 * is set, each later scale change also recomputes the clip rectangle, so SetResizer should come
 * before scaling for the clip to track it.
 */
using System;
using Core.Common.Helper;
using Core.Interfaces.Core.Audio;
using Core.Interfaces.Store.Objects;
using Core.Interfaces.UI.Popups;
using Core.Interfaces.Core;
using Kraken.Core;
using Kraken.Core.Assets;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Interfaces;
using OpenTK;

namespace CALLANIX.Modules.Store.Objects
{
    [ObjectTag("StorePopupBackground")]
    public sealed class PopupBackground : CustomObject, IPopupBackground
    {
        #region Members
        
        private readonly Sprite _Background;
        private readonly Sprite _BackgroundTop;
        private OpenTK.Vector2 _ScaleOrigin;
        /// <summary>
        /// Setting Scale writes both axes; reading it returns only the X factor, so after ScaleY =
        /// 2 with X at 1 it still reads 1.
        /// </summary>
        public float Scale { get { return _Scale.X; } set { _Scale = new OpenTK.Vector2(value, value); ApplyScale(); } }
        public float ScaleX { get { return _Scale.X; } set { _Scale = new OpenTK.Vector2(value, _Scale.Y); ApplyScale(); } }
        public float ScaleY { get { return _Scale.Y; } set { _Scale = new OpenTK.Vector2(_Scale.X, value); ApplyScale(); } }
        public Vector2 ScaleOrigin { get { return _ScaleOrigin; } set { _ScaleOrigin = value; _Background.ScaleOrigin = value; _BackgroundTop.ScaleOrigin = value; } }
        private OpenTK.Vector2 _Scale;
        private IPopupResizer _Resizer;
        #endregion

        public PopupBackground(ParsedPackage package) : base(package, true, true)
        {
            // Starts at identity so setting only ScaleX or ScaleY leaves the other axis at 1
            // rather than 0.
            _Scale = OpenTK.Vector2.One;
            // Each sprite is the first whose name contains the given text.
            _Background = Get<Sprite>(s => s.Name.Contains("MainBackground"));
            _BackgroundTop = Get<Sprite>(s => s.Name.Contains("BackgroundTop"));
        }

        #region IObject Implementation

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }
        #endregion
        #region IPopup Implementation

        public void SetResizer(IPopupResizer resizer)
        {
            _Resizer = resizer;
            // A positive height difference turns on clipping and shows the top piece; zero or
            // negative turns clipping off and hides it.
            _Background.ClipperState = resizer.HeightDifference > 0;
            _BackgroundTop.Visible = resizer.HeightDifference > 0;
        }
        #endregion

        #region Private Methods
        
        private void ApplyScale()
        {
            _Background.ScaleX = _Scale.X;
            _Background.ScaleY = _Scale.Y;
            _BackgroundTop.ScaleX = _Scale.X;
            _BackgroundTop.ScaleY = _Scale.Y;
            // Without a resizer only the sprite scales are updated and the clip bounds stay as
            // they were.
            if (_Resizer == null) return;
            // The clip starts below the background's top-left by the scaled height difference;
            // with HeightDifference 20 and ScaleY 1.5 it starts 30 units lower, and its width and
            // height are the background's multiplied by the current scale.
            _Background.ClipperBounds = new Vector4(_Background.TopLeft.X, _Background.TopLeft.Y + (_Resizer.HeightDifference * _Scale.Y), _Background.Width * _Scale.X, _Background.Height * _Scale.Y);
        }
        #endregion

        public void SetWorldScaleOrigin(Vector2 worldOrigin)
        {
            // The world origin is stored as given, so the ScaleOrigin getter returns it
            // unconverted.
            _ScaleOrigin = worldOrigin;
            _Background.SetWorldScaleOrigin(worldOrigin);
            _BackgroundTop.SetWorldScaleOrigin(worldOrigin);
        }
    }
}
