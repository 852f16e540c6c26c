/*
 * A sprite that reveals a fraction of itself by clipping to a share of a named container's bounds.
 * Setting Progress clamps it to 0..1, ties visibility to it being above zero and recomputes the
 * clip rectangle. The rectangle grows horizontally, vertically or both, from the top-left corner
 * or, when inverted, from the opposite edge.
 */
using Core.Interfaces.UI.Components;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Layout;
using OpenTK;
using System;
using Kraken.Core.Interfaces;

namespace HeistCore.Information
{
    [ObjectTag("ProgressBar")]
    public sealed class ProgressBar : Sprite, IProgressBar
    {
        private float _Progress;

        public float Progress
        {
            get { return _Progress; }
            set
            {
                // Out-of-range values are clamped: for example, 1.3 becomes 1 and -0.2 becomes 0.
                if (value < 0)
                {
                    value = 0;
                }
                if (value > 1)
                {
                    value = 1;
                }
                _Progress = value;
                Visible = _Progress > 0;
                UpdateBounds();
            }
        }

        public override bool Visible
        {
            get { return base.Visible; }
            // A request to show the bar is ignored while progress is zero, so an empty bar stays
            // hidden.
            set { base.Visible = value && _Progress > 0; }
        }

        public Container ProgressContainer { get; private set; }

        public bool VerticalProgress { get; set; }
        public bool HorizontalProgress { get; set; } = true;
        public bool InvertedProgress { get; set; }

        public ProgressBar(ParsedPackage package) : base(package)
        {
            foreach (Tuple<string, object> p in package.Values)
            {
                switch (p.Item1)
                {
                    case "ContainerName":
                        ProgressContainer = Container.GetContainerByName((string)p.Item2);
                        break;
                }
            }
            // Clipping is enabled and Progress is set last because the setter's UpdateBounds reads
            // ProgressContainer and sets the clipper bounds.
            SetClipperState(true);
            Progress = 0;
        }

        private void UpdateBounds()
        {
            // The bounds hold x, y, width and height in X, Y, Z and W.
            Vector4 bounds = ProgressContainer.Bounds;
            if (!InvertedProgress)
            {
                Vector2 pos = bounds.Xy;
                // For example, a container at (10, 20, 200, 30) with progress 0.25, horizontal
                // only, clips to (10, 20, 50, 30).
                Vector2 size = new Vector2(bounds.Z * (HorizontalProgress ? _Progress : 1), bounds.W * (VerticalProgress ? _Progress : 1));
                bounds = new Vector4(pos.X, pos.Y, size.X, size.Y);
            }
            else
            {
                // When inverted, the start is pushed right or down by the unfilled share: the same
                // example starts at x = 10 + 200 * 0.75 = 160.
                Vector2 pos = bounds.Xy + new Vector2(HorizontalProgress ? bounds.Z * (1 - _Progress) : 0, VerticalProgress ? bounds.W * (1 - _Progress) : 0);
                Vector2 size = new Vector2(bounds.Z, bounds.W * (VerticalProgress ? _Progress : 1));
                bounds = new Vector4(pos.X, pos.Y, size.X, size.Y);
            }
            SetClipperBounds(bounds);
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {

        }
    }
}
