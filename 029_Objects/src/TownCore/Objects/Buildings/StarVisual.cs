/*
 * Shows a rating banner and then the earned stars. AnimateBanner scales the banner up from zero
 * with an elastic ease. AnimateStars starts the stars at once if the banner has finished;
 * otherwise it defers them until the banner tween completes. SetStarRating sets how many stars
 * animate, so it must be called before the stars start.
 */
using System;
using Core.Interfaces.Towns.Objects.Buildings;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Glide;
using Kraken.Core.Graphics.Sprites;

namespace TownCore.Objects.Buildings
{
    [ObjectTag("StarVisual")]
    public sealed class StarVisual : CustomObject, IStarVisual
    {
        private readonly Sprite _Banner;
        /// <summary>
        /// Number of stars to show; zero makes StartStarAnimation return without showing any.
        /// </summary>
        private long _ActiveStars;
        private bool _StarAnimationRequested;
        private bool _BannerAnimated;
        private readonly Tweener _Tweener = new Tweener(true);

        public StarVisual(ParsedPackage package) : base(package, true, true)
        {
            _Banner = Get<Sprite>();
        }

        public void SetStarRating(long stars)
        {
            _ActiveStars = stars;
        }

        public void AnimateBanner()
        {
            // Clearing the flag makes an AnimateStars call during the banner tween wait for
            // OnBannerAnimated.
            _BannerAnimated = false;
            _Banner.Visible = true;
            _Banner.Scale = 0f;
            // The duration is read from BannerScaleDuration on every call.
            _Tweener.Tween(_Banner, new {ScaleX = 1f, ScaleY = 1f}, GetValue<float>("BannerScaleDuration")).Ease(Ease.ElasticOut).OnComplete(OnBannerAnimated);
        }

        private void OnBannerAnimated()
        {
            _BannerAnimated = true;
            // Once set, the request flag stays set, so every later banner completion also starts
            // the stars.
            if (_StarAnimationRequested)
            {
                StartStarAnimation();
            }
        }

        public void AnimateStars()
        {
            // Before AnimateBanner has ever completed, the flag is false, so stars requested that
            // early wait for the banner.
            if (!_BannerAnimated)
            {
                _StarAnimationRequested = true;
                return;
            }
            StartStarAnimation();
        }

        private void StartStarAnimation()
        {
            if (_ActiveStars == 0)
            {
                return;
            }
            for (var i = 0; i < _ActiveStars; i++)
            {
                // Stars are matched by a name ending in Star0, Star1 and so on; a rating of 3
                // animates Star0 to Star2, and a missing star is skipped.
                var star = Get<IStar>(s => s.Name.EndsWith($"Star{i}"));
                if (star != null)
                {
                    star.Visible = true;
                    star.AnimateIn();
                }
            }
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
