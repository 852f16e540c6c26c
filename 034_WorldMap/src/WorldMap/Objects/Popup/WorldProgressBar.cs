/*
 * Builds a progress bar from a parsed package and shows a value from 0 to 1 by clipping a fill
 * sprite to that share of a container's width. The constructor reads a required container,
 * spawn-rate and text-offset values, and child sprites from the package, and picks out the fill,
 * bubble system and percent text by name. Setting Progress, directly or through the tween in
 * AnimateProgress, clamps the value and then updates the fill clip, the percent text and the
 * bubble spawn rate together. Scale changes go to the scalable children, and the clip rectangle is
 * then recomputed to follow the scaled bar.
 */
using System;
using Core.Interfaces.UI.Components;
using System.Collections.Generic;
using System.Linq;
using Core.Common.Helper;
using Core.Interfaces.Core;
using Kraken.Core;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.ErrorManagement;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Glide;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Graphics.Sprites.Effects;
using Kraken.Core.Interfaces;
using Kraken.Core.Layout;
using OpenTK;
using OpenTK.Graphics;
using Sbatman.Serialize;
using WorldMap.Interfaces.Popup;

namespace WorldMap.Objects.Popup
{
    [ObjectTag("WorldProgressBar")]
    public class WorldProgressBar : GameObject, IWorldProgressBar, IScalable, IScaleOrigin
    {
        public float Progress
        {
            get { return _Progress; }
            set { SetProgress(value); }
        }

        public override bool Visible
        {
            get { return base.Visible; }
            set
            {
                base.Visible = value;
                if (_PercentText == null) return;
                // The percentage is shown only strictly between empty and full, so at 0 or 1 it
                // stays hidden even while the bar is visible.
                _PercentText.Visible = value && _Progress > 0f && _Progress < 1f;
            }
        }

        public float Scale
        {
            get { return _Scale.X; }
            set
            {
                // A uniform scale is stored on both axes, while the getter reports only the X
                // axis.
                _Scale = new Vector2(value, value);
                foreach (var s in _ScalableSprites) s.Scale = value;
                // Clip bounds are recomputed after every scale change so the fill and bubbles are
                // cut to the scaled bar rather than the unscaled one.
                UpdateClipping();
            }
        }

        public float ScaleX
        {
            get { return _Scale.X; }
            set
            {
                _Scale = new Vector2(value, _Scale.Y);
                foreach (var s in _ScalableSprites) s.ScaleX = value;
                UpdateClipping();
            }
        }

        public float ScaleY
        {
            get { return _Scale.Y; }
            set
            {
                _Scale = new Vector2(_Scale.X, value);
                foreach (var s in _ScalableSprites) s.ScaleY = value;
                UpdateClipping();
            }
        }

        private Vector2 _Scale = Vector2.One;

        public Vector2 ScaleOrigin
        {
            get { return _ScaleOrigin; }
            set
            {
                // The new origin reaches the clip rectangle only when a later scale change calls
                // UpdateClipping.
                _ScaleOrigin = value;
                foreach (var s in _ScalableSprites) s.ScaleOrigin = value;
            }
        }

        private readonly Tweener _Tweener = new Tweener(true);
        private readonly Container _BarContainer;
        /// <summary>
        /// Children that follow scale and origin changes; text printers are never added, so the
        /// percent text is not scaled with the bar.
        /// </summary>
        private readonly List<Sprite> _ScalableSprites = new List<Sprite>();
        private readonly Sprite _FillSprite;
        private readonly CpuParticleSystem _Bubbles;
        private readonly TextPrinter _PercentText;
        private readonly float _MinSpawnRate;
        private readonly float _MaxSpawnRate;
        private readonly Vector2 _StartOffset;
        private readonly Vector2 _EndOffset;
        private Vector2 _ScaleOrigin;
        private float _Progress;
        
        public WorldProgressBar(ParsedPackage package) : base(package, true, false)
        {
            // The key match ignores case, and the first matching entry is used as the bar's area.
            var containerObj = package.Values.FirstOrDefault(s => s.Item1.ToLowerInvariant().Equals("container"));
            if (containerObj == null)
            {
                Logger.Log(Logger.LogType.ERROR, $"{typeof(WorldProgressBar)} requires a {typeof(Container)}");
                throw new ArgumentNullException(nameof(_BarContainer), "There needs to be a Container defined for the bar!");
            }
            
            _BarContainer = new Container(((Packet)containerObj.Item2).ToParsedPackage());
            _MinSpawnRate = package.GetValue<float>("BubblesMinSpawnRate");
            _MaxSpawnRate = package.GetValue<float>("BubblesMaxSpawnRate");
            _StartOffset = package.GetValue<Vector2>("TextStartOffset");
            _EndOffset = package.GetValue<Vector2>("TextEndOffset");
            foreach (var obj in package.Values)
            {
                switch (obj.Item1.ToLowerInvariant())
                {
                    case "cpuparticlesystem":
                        Sprite cppSprite = new CpuParticleSystem(((Packet)obj.Item2).ToParsedPackage());
                        // Only the system named after this object plus "Bubbles" (for an object
                        // "Bar", "BarBubbles") drives spawn rate; any other particle system is
                        // still added and scaled. If several share that name, the last one wins.
                        if (cppSprite.Name.Equals(Name + "Bubbles"))
                        {
                            _Bubbles = (CpuParticleSystem)cppSprite;
                            // Clipping is turned on so bubbles appear only inside the filled part
                            // of the bar.
                            _Bubbles.SetClipperState(true);
                        }
                        _ScalableSprites.Add(cppSprite);
                        AddSprite(cppSprite);
                        break;
                    case "textprinter":
                        Sprite textSprite = new TextPrinter(((Packet)obj.Item2).ToParsedPackage(), false);
                        if (textSprite.Name.Equals(Name + "PercentText"))
                            _PercentText = (TextPrinter)textSprite;
                        AddSprite(textSprite);
                        break;
                    case "sprite":
                        Sprite sprite = new Sprite(((Packet)obj.Item2).ToParsedPackage(), false);
                        // The fill is the sprite named after this object plus "Fill"; a later
                        // sprite with the same name replaces an earlier one.
                        if (sprite.Name.Equals(Name + "Fill"))
                            _FillSprite = sprite;
                        _ScalableSprites.Add(sprite);
                        AddSprite(sprite);
                        break;
                }
            }

            // The fill is mandatory, while a missing percent text or bubble system only logs a
            // warning and turns that feature off.
            if (_FillSprite == null)
            {
                Logger.Log(Logger.LogType.ERROR, $"There needs to be a sprite with the name {Name}Fill");
                throw new ArgumentNullException(nameof(_FillSprite), $"There needs to be a sprite with the name {Name}Fill");
            }

            if (_PercentText == null) Logger.Log(Logger.LogType.WARNING, $"No TextPrinter with name {Name}PercentText was found, so the percentage display is inactive");
            if (_Bubbles == null) Logger.Log(Logger.LogType.WARNING, $"No CPUParticleSystem with name {Name}Bubbles was found, bubbles disabled.");
            // Clipping must be enabled before the first SetProgress call so the zero-width clip
            // hides the fill from the start.
            _FillSprite.ClipperState = true;
            SetProgress(0f);
        }

        private void SetProgress(float progressPercentage)
        {
            // Out-of-range input is clamped, so 1.3 becomes 1 and -0.2 becomes 0.
            progressPercentage = UsefulThings.Clamp(progressPercentage, 0f, 1f);
            _Progress = progressPercentage;
            // The clip rectangle starts at the container's top-left and spans the filled share of
            // its unscaled width, e.g. a width of 200 at progress 0.25 gives a width of 50.
            var drawableProgressArea = new Vector4(_BarContainer.TopLeftAnchor.Position.X, _BarContainer.TopLeftAnchor.Y, _BarContainer.Width * _Progress, _BarContainer.Height);
            _FillSprite.ClipperBounds = drawableProgressArea;
            
            UpdatePercentageText();
            UpdateBubbles(drawableProgressArea);
        }

        private void UpdateBubbles(Vector4 clipper)
        {
            if (_Bubbles == null) return;
            // The spawn rate moves linearly with progress, e.g. a minimum of 2 and a maximum of 10
            // at progress 0.5 give 6.
            _Bubbles.SpawnRate = _MinSpawnRate + (_MaxSpawnRate - _MinSpawnRate) * _Progress;
            _Bubbles.ClipperBounds = clipper;
        }

        private void UpdatePercentageText()
        {
            if (_PercentText == null) return;
            // The P0 format rounds to a whole percent using the current culture's percent pattern.
            _PercentText.Text = $"{_Progress:P0}";
            _PercentText.Offset = Vector2.Lerp(_StartOffset, _EndOffset, _Progress);
            // The text is hidden below 1% or when full, e.g. 0.005 hides it and 0.5 shows it.
            _PercentText.Alpha = _Progress < 0.01f || _Progress >= 1f ? 0f : 1f;
        }

        public void AnimateProgress(float progressPercentage, TimeSpan duration)
        {
            _Tweener.CancelAndComplete();
            // Tweening the public Progress property means every animated step goes through
            // SetProgress, with its clamping and its fill, text and bubble updates.
            _Tweener.Tween(this, new
            {
                Progress = progressPercentage
            }, (float)duration.TotalSeconds);
        }

        public List<IScalable> GetTransitionInObjects()
        {
            // Transitioning in leaves out both the particle system and the text, while
            // transitioning out leaves out only the text.
            return _ObjectsSprites.OfType<IScalable>().Where(s => !(s is CpuParticleSystem) && !(s is TextPrinter)).ToList();
        }

        public List<IScalable> GetTransitionOutObjects()
        {
            return _ObjectsSprites.OfType<IScalable>().Where(s => !(s is TextPrinter)).ToList();
        }

        public void OnTransitionOut()
        {
            _Tweener.CancelAndComplete();
            if (_PercentText != null) _PercentText.Visible = false;
        }

        public void SetWorldScaleOrigin(Vector2 worldOrigin)
        {
            // Unlike the ScaleOrigin setter, this calls each child's SetWorldScaleOrigin; the clip
            // is not recomputed here.
            _ScaleOrigin = worldOrigin;
            foreach (var s in _ScalableSprites) s.SetWorldScaleOrigin(worldOrigin);
        }

        private void UpdateClipping()
        {
            // At zero progress the zero-width clip set by SetProgress is left in place.
            if (_Progress <= 0f) return;
            var containerSizeScaled = new Vector2(_BarContainer.Width * _Scale.X * _Progress, _BarContainer.Height * _Scale.Y);
            // Scaling about an origin shifts the bar's position by (origin - position) * (1 -
            // scale). For example, origin X 100, container X 40 and scale 0.5 give 60 * 0.5 = 30,
            // plus 40, for a left edge of 70.
            var offset = new Vector2((_ScaleOrigin.X - _BarContainer.X) * (1f - _Scale.X), (_ScaleOrigin.Y - _BarContainer.Y) * (1f - _Scale.Y)) + _BarContainer.Position;
            // Only the fill and the bubble system are clipped; other scalable sprites keep their
            // own bounds.
            foreach (var sprite in _ScalableSprites.Where(s => s == _FillSprite || s == _Bubbles))
            {
                sprite.ClipperBounds = new Vector4(offset.X, offset.Y, containerSizeScaled.X, containerSizeScaled.Y);
            }
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }

        public override void Dispose()
        {
            base.Dispose();
            _BarContainer.Dispose();
            _Tweener.Dispose();
            _ScalableSprites.Clear();
        }
    }
}
