/*
 * Draws an experience bar whose fill sprite and bubble particles are clipped to a fraction of the
 * fill's width. ResetBar sets the current and target amounts, and IncreaseXp adds to the current
 * amount. Both tween Progress toward the current amount normalised over 0..target, using SineOut
 * over BarMoveTime. The Progress setter does the drawing, so every tween step resizes the clip and
 * the bubble spawn rate. SetLevel writes the level into a TextPrinter when one was found.
 */
using Core.Common.Objects.Shaders;
using Core.Common.Scenes;
using Kraken.Core;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Glide;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Graphics.Sprites.Effects;
using Kraken.Core.Input;
using Kraken.Core.Interfaces;
using System;
using System.Globalization;

namespace CALLANIX.Modules.UI.TopBar.Components.XP.Default
{
    [ObjectTag("XPBar")]
    public sealed class XPBar : CustomObject
    {
        /// <summary>
        /// Current progress
        /// </summary>
        public float Progress
        {
            get { return _Progress; }
            set
            {
                // Progress stays within 0..1 whatever the tween or caller passes in.
                _Progress = value.Clamp(0, 1f);

                if (_Progress == 0)
                {
                    // At zero the clip has no width and starts one pixel left of the fill, which
                    // hides both fill and bubbles; the spawn rate is left unchanged.
                    var clip = new OpenTK.Vector4(_Sprite.Position.X - 1, _Sprite.Position.Y, 0, _Sprite.Height);
                    _Sprite.ClipperState = true;
                    _Sprite.ClipperBounds = clip;
                    _Bubbles.ClipperBounds = clip;

                    return;
                }

                // Clip width scales with progress: a 200-wide fill at 0.25 shows 50 pixels.
                var clipper = new OpenTK.Vector4(_Sprite.Position.X, _Sprite.Position.Y, _Sprite.Width * _Progress, _Sprite.Height);

                _Sprite.ClipperState = true;
                _Sprite.ClipperBounds = clipper;

                // Spawn rate is interpolated between min and max: min 2, max 10 at progress 0.5
                // gives 6.
                _Bubbles.SpawnRate = _MinSpawnRate + ((_MaxSpawnRate - _MinSpawnRate) * _Progress);

                _Bubbles.ClipperBounds = clipper;
            }
        }

        private readonly Sprite _Sprite;
        private TextPrinter _LevelText;
        private readonly CpuParticleSystem _Bubbles;

        private readonly float _MinSpawnRate;
        private readonly float _MaxSpawnRate;
        private readonly float _BarMoveTime;

        private float _Progress;

        private long _XpForNextLevel;
        private long _CurrentXp;

        private readonly Tweener _Tweener = new Tweener(true);

        public XPBar(ParsedPackage package) : base(package, true, false)
        {
            _Sprite = Get<Sprite>(Name + "-XPProgressBarFill");

            _MinSpawnRate = package.GetValue<float>("BubblesMinSpawnRate");
            _MaxSpawnRate = package.GetValue<float>("BubblesMaxSpawnRate");
            _BarMoveTime = package.GetValue<float>("BarMoveTime");

            _Bubbles = Get<CpuParticleSystem>(Name + "-Bubbles");
            _Bubbles.SetClipperState(true);

            _LevelText = Get<TextPrinter>();

            // Set only after the sprite and bubbles are fetched, because the setter uses both.
            Progress = 0;
        }

        public void IncreaseXp(long xp)
        {
            // Negative amounts add nothing.
            _CurrentXp += xp.Clamp(0, long.MaxValue);
            _CurrentXp.Clamp(0, long.MaxValue);

            _Tweener.Tween(this, new { Progress = _CurrentXp.Normalise(0, _XpForNextLevel) }, _BarMoveTime, 0, true)
                .Ease(Ease.SineOut).OnComplete(() => { });
        }

        public void ResetBar(long newProgress, long newTotal)
        {
            // ResetBar should run before IncreaseXp, since the target starts at 0 and normalising
            // then uses a 0..0 range.
            _XpForNextLevel = newTotal;
            _CurrentXp = newProgress;

            _Tweener.Tween(this, new { Progress = _CurrentXp.Normalise(0, _XpForNextLevel) }, _BarMoveTime, 0, true)
                .Ease(Ease.SineOut).OnComplete(() => { });
        }

        public void SetLevel(long level)
        {
            if (_LevelText != null)
            {
                _LevelText.Text = level.ToString(CultureInfo.InvariantCulture);
            }
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }
    }
}
