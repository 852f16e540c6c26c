/*
 * A spline control point, built from a package or a position, that raises OnPositionChanged after
 * each SetPosition so an owning Spline can mark its lengths stale. Length holds the arc length
 * that Spline.CalculateSplineLength stores for the segment starting at this node.
 */
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using OpenTK;
using System;

namespace Core.Common.Objects.Splines
{
    [ObjectTag("SplineNode")]
    public class SplineNode : CustomObject
    {
        public Action<SplineNode> OnPositionChanged;
        public float Length { get; set; }

        public SplineNode(ParsedPackage package) : base(package ,true,false)
        {                
        }

        public SplineNode(Vector2 position) : base(true, false)
        {
            Position = position;
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }

        public override void SetPosition(float x, float y)
        {
            base.SetPosition(x,y);
            OnPositionChanged?.Invoke(this);
        }
    }
}
