/*
 * Plays the win highlight on one wheel segment sprite. An explosion sprite is drawn through a
 * texture mask, and sparkles restart when the explosion ends. At the same time, a private tweener
 * pulses the segment's scale and its HSV tint out and back. SetScale stores a factor that resizes
 * both effect sprites at once and resizes the segment at the next StartAnimation. The scale
 * tween's completion puts back the segment's captured transform and removes its shader. The tint
 * tween's completion notifies the listeners. StopAnimation cancels the tweens and hides and stops
 * both effect sprites.
 */
using System;
using System.Collections.Generic;
using Core.Common.Helper;
using Core.Interfaces.Core.Listeners;
using Core.Interfaces.UI.CreditWheel.Components;
using Kraken.Core;
using Kraken.Core.Assets;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Glide;
using Kraken.Core.Graphics.Shaders;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Interfaces;
using Kraken.Core.Numbers;
using OpenTK;

namespace CreditWheel.Objects.Animations
{
    [ObjectTag("SegmentHighlight")]
    public sealed class SegmentAnimation : CustomObject, ISegmentAnimation
    {
        #region Fields

        private readonly List<ICompletionListener> _Listeners = new List<ICompletionListener>();

        private readonly MaskingShader _MaskingShader;
        private readonly HsvShader _HsvShader;

        private readonly AnimSprite _Explosion;
        private readonly AnimSprite _Sparkles;

        /// <summary>
        /// The package's own scale and offset for the effects are kept, so SetScale always
        /// multiplies from these originals rather than from an already scaled value.
        /// </summary>
        private readonly float _ExplosionScale;
        private readonly float _SparklesScale;
        private readonly Vector2 _ExplosionOffset;
        private readonly Vector2 _SparklesOffset;

        private readonly Tweener _Tweener = new Tweener(true);

        private readonly float _SegmentScale;
        private readonly float _ScaleDuration;
        private readonly Vector3 _HighlightHsv;
        private readonly float _HighlightDuration;
        #endregion

        /// <summary>
        /// A value of 1 leaves the segment's offset and size unchanged until SetScale is called.
        /// </summary>
        private float _TargetScale = 1f;

        #region Constructors
        public SegmentAnimation(ParsedPackage package)
            : base(package, true, true)
        {
            _Explosion = Get<AnimSprite>(s => s.Name.Contains("Explosion"));

            _ExplosionScale = _Explosion.ScaleX;
            _ExplosionOffset = _Explosion.Offset;

            _Sparkles = Get<AnimSprite>(s => s.Name.Contains("Sparkles"));

            _SparklesScale = _Sparkles.ScaleX;
            _SparklesOffset = _Sparkles.Offset;

            _MaskingShader = new MaskingShader(TextureManager.GetTexture(GetValue<string>("MaskTexture"), true), _Explosion)
            {
                HSVOffset = GetValue<Vector3>("MaskingOffset")
            };

            _Explosion.SetCustomShader(_MaskingShader);
            // Chains the sparkles after the explosion: they only become visible once the
            // explosion's animation ends.
            _Explosion.AddEndAction(anim =>
            {
                _Sparkles.Visible = true;
                _Sparkles.Restart();
            }, false);

            _HsvShader = new HsvShader();

            _HighlightHsv = GetValue<Vector3>("TargetHue");
            _HighlightDuration = GetValue<float>("HighlightDuration");

            _SegmentScale = GetValue<float>("SegmentScale");
            _ScaleDuration = GetValue<float>("ScaleDuration");
        }
        #endregion

        #region Methods

        /// <summary>
        /// The segment's offset, size, scale and scale origin are captured before being changed,
        /// and the scale tween's completion restores them.
        /// </summary>
        public void StartAnimation(Sprite segment)
        {
            // Start the explosion and sheen animation.
            _Explosion.Visible = true;
            _Explosion.Restart();

            // Store the original transformations.
            var scaleOrigin = segment.ScaleOrigin;
            var originalOffset = segment.Offset;
            var originalSize = segment.Size;
            var segmentScale = segment.ScaleX;

            // Start the segment scale animation.
            segment.Offset *= _TargetScale;
            // The scale factor is baked into Offset and Size, and Scale is reset to 1, so the
            // tween can drive ScaleX and ScaleY from 1. For example, with _TargetScale at 0.5, an
            // offset of (40, 10) becomes (20, 5).
            segment.Size *= _TargetScale;
            segment.Scale = 1f;
            // Moving the origin to the left edge at half height makes the pulse grow out from the
            // segment's left side.
            segment.ScaleOrigin = new Vector2(0f, segment.Height / 2f);
            // Reflect with one repeat takes the scale to _SegmentScale and back again within twice
            // ScaleDuration.
            _Tweener.Tween(segment, new { ScaleX = _SegmentScale, ScaleY = _SegmentScale }, _ScaleDuration)
                .Reflect()
                .Repeat(1)
                .OnComplete(() =>
                {
                    segment.Offset = originalOffset;
                    segment.Size = originalSize;
                    segment.Scale = segmentScale;
                    segment.ScaleOrigin = scaleOrigin;
                    segment.SetCustomShader(null);
                });

            // Start the segment HSV animation.
            segment.SetCustomShader(_HsvShader);
            // Listeners are driven by this tint tween, so completion timing follows
            // HighlightDuration and not ScaleDuration.
            _Tweener.Tween(_HsvShader, new { HSVOffset = _HighlightHsv }, _HighlightDuration)
                .Reflect()
                .Repeat(1)
                .OnComplete(OnAnimComplete);
        }

        private void OnAnimComplete()
        {
            for (int i = _Listeners.Count - 1; i >= 0; i--)
                _Listeners[i].OnComplete();
        }

        /// <summary>
        /// Multiplies the stored originals, so repeated calls do not compound. A factor of 2
        /// followed by 0.5 leaves the effects at half their package size.
        /// </summary>
        public void SetScale(float scale)
        {
            _TargetScale = scale;

            _Explosion.Scale = _ExplosionScale * scale;
            _Explosion.Offset = _ExplosionOffset * scale;

            _Sparkles.Offset = _SparklesOffset * scale;
            _Sparkles.Scale = _SparklesScale * scale;
        }

        public void StopAnimation()
        {
            // The tweens are cancelled before the effect sprites are hidden and stopped.
            _Tweener.CancelAndComplete();

            _Explosion.Visible = false;
            _Explosion.Playing = false;

            _Sparkles.Visible = false;
            _Sparkles.Playing = false;
        }

        public override void Update(TimeSpan timeSinceLastUpdate) { }

        /// <summary>
        /// Releases the masking shader and the tweener that this object created, after the base
        /// object.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            _MaskingShader.Dispose();
            _Tweener.Dispose();
        }

        #endregion

        #region Listener Methods

        public void RegisterListener(ICompletionListener listener)
        {
            // Duplicate registrations are ignored, and the loop in OnAnimComplete runs backwards
            // so a listener can deregister itself during the callback.
            if(!_Listeners.Contains(listener))
                _Listeners.Add(listener);
        }

        public void DeregisterListener(ICompletionListener listener)
        {
            if(_Listeners.Contains(listener))
                _Listeners.Remove(listener);
        }

        #endregion
    }
}
