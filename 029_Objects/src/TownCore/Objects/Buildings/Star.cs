/*
 * Animates a single star. AnimateIn places the star sprite at StartOffset and tweens it to
 * EndOffset over Duration, after Delay. When the tween completes, the explosion animation is shown
 * and restarted. StopAnimation cancels the tween and snaps the star to its end offset.
 */
using System;
using Core.Interfaces.Towns.Objects.Buildings;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Glide;
using Kraken.Core.Graphics.Sprites;
using OpenTK;

namespace TownCore.Objects.Buildings
{
    [ObjectTag("Star")]
    public sealed class Star : CustomObject, IStar
    {
        private readonly Sprite _Star;
        private readonly AnimSprite _Explosion;
        private readonly Tweener _Tweener;
        private readonly Vector2 _StartOffset;
        private readonly Vector2 _TargetOffset;
        private readonly float _Duration;
        private readonly float _Delay;
        
        public Star(ParsedPackage package) : base(package, true, true)
        {
            _Tweener = new Tweener(true);
            // The star sprite is found by a name containing StarSprite; the explosion is the
            // AnimSprite child found by type alone.
            _Star = Get<Sprite>(s => s.Name.Contains("StarSprite"));
            _Explosion = Get<AnimSprite>();
            _StartOffset = GetValue<Vector2>("StartOffset");
            _TargetOffset = GetValue<Vector2>("EndOffset");
            _Duration = GetValue<float>("Duration");
            _Delay = GetValue<float>("Delay");
        }

        public void AnimateIn()
        {
            // Resetting to the start offset first makes every AnimateIn replay the full flight,
            // even if the star already landed.
            _Star.Offset = _StartOffset;
            _Tweener.Tween(_Star, new { Offset = _TargetOffset }, _Duration, _Delay).OnComplete(OnStarLanded);
        }

        private void OnStarLanded()
        {
            _Explosion.Visible = true;
            _Explosion.Restart();
        }

        public void StopAnimation()
        {
            _Tweener.Cancel();
            // Snapping to the target offset leaves the star where a finished tween would;
            // StopAnimation does not touch the explosion.
            _Star.Offset = _TargetOffset;
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }

        public override void Dispose()
        {
            base.Dispose();
            _Tweener.Cancel();
            _Tweener.Dispose();
        }
    }
}
