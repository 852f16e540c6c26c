/*
 * Fades the wheel's single arrow prompt in and out. Colour and Alpha keep a cached colour and copy
 * each change onto the arrow. ShowPrompt and HidePrompt tween this object's own Alpha property
 * over FadeDuration.
 */
using Core.Interfaces.UI.CreditWheel.Components;
using Core.Interfaces.UI.Layout;
using Kraken.Core;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Glide;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Interfaces;
using System;

namespace CreditWheel.Objects.Animations
{
    [ObjectTag("WheelPrompt")]
    public sealed class WheelPrompt : CustomObject, IWheelPrompt
    {
        #region Fields

        private readonly Sprite _Arrow;

        private readonly float _FadeDuration;

        /// <summary>
        /// This cached colour is what the Colour and Alpha getters report, so it only reflects
        /// values set through this object.
        /// </summary>
        private Colour _Colour;

        private readonly Tweener _Tweener = new Tweener(true);

        #endregion

        #region Properties

        public Colour Colour
        {
            get { return _Colour; }
            set
            {
                _Colour = value;
                _Arrow.Colour = value;
            }
        }

        public float Alpha
        {
            get { return _Colour.A; }
            set
            {
                // The colour is rebuilt with only its alpha replaced, so tweening Alpha leaves any
                // tint set through Colour in place.
                _Colour = new Colour(_Colour.R, _Colour.G, _Colour.B, value);
                _Arrow.Alpha = value;
            }
        }

        #endregion

        #region Constructors

        public WheelPrompt(ParsedPackage package)
            : base(package, true, true)
        {
            // No name filter is used: the prompt takes the sprite that its package supplies.
            _Arrow = Get<Sprite>();

            _FadeDuration = GetValue<float>("FadeDuration");
        }

        #endregion

        #region Methods

        /// <summary>
        /// Only the arrow is scaled, and the fade state is not touched.
        /// </summary>
        public void ApplyScale(float scale)
        {
            _Arrow.Scale = scale;
        }

        public override void Update(TimeSpan timeSinceLastUpdate) { }

        public void ShowPrompt()
        {
            // The tweener targets this object rather than the arrow, so each step goes through the
            // Alpha setter and keeps the cached colour in step.
            _Tweener.Tween(this, new { Alpha = 1f }, _FadeDuration);
        }

        public void HidePrompt()
        {
            // This does not cancel a ShowPrompt tween that is still running.
            _Tweener.Tween(this, new { Alpha = 0f }, _FadeDuration);
        }

        public override void Dispose()
        {
            base.Dispose();

            // Releases the tweener used for the fades.
            _Tweener.Dispose();
        }
        #endregion
    }
}
