/*
 * Loading bar that shows progress by clipping its fill sprite, found as the child named after this
 * object plus -LoadingBarFill, to part of the sprite's full width.
 */
using Kraken.Core;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Sprites;

namespace Core.Common.Transitions.Objects
{
    [ObjectTag("TransitionLoadingBar")]
    public class TransitionLoadingBar : CustomObject
    {
        private readonly Sprite _BarSprite;
        private readonly Rect _MaxRect;

        public TransitionLoadingBar(ParsedPackage package) : base(package, true, false)
        {
            _BarSprite = Get<Sprite>(Name + "-LoadingBarFill");
            // The full bounds take the top-left as center minus half size, so clipping starts at
            // the bar's left edge.
            _MaxRect = new Rect(_BarSprite.GetCenterPosition() - (_BarSprite.GetSize() / 2f), _BarSprite.GetSize());
            SetProgress(0);
        }
        public override void Update(System.TimeSpan timeSinceLastUpdate) { }

        public void SetProgress(float progress)
        {
            // Progress scales the width and is not clamped: 0.25 of a 200-wide bar shows 50 from
            // the left.
            var width = _MaxRect.Width * progress;
            var clipRect = new Rect(_MaxRect.X, _MaxRect.Y, width, _MaxRect.Height);

            _BarSprite.SetClipperBounds(clipRect);
            _BarSprite.SetClipperState(true);
        }
    }
}
