/*
 * A spline node that, while Swaying is on, drifts back and forth on X and Y independently. Each
 * axis bounces between its own bounds at its own speed in units per second.
 */
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using OpenTK;
using System;

namespace Core.Common.Objects.Splines
{
    [ObjectTag("SwaySplineNode")]
    public class SwaySplineNode: SplineNode
    {
        public bool Swaying { get; set; }

        /// <summary>
        /// In each range, X is the lower bound and Y the upper bound of the sway on that axis.
        /// </summary>
        private readonly Vector2 _XSwayRange;
        private float _CurrentXSway;
        private float _XSwayDirection = 1;
        private readonly float _XSwaySpeed;
        private readonly Vector2 _YSwayRange;
        private float _CurrentYSway;
        private float _YSwayDirection = 1;
        private readonly float _YSwaySpeed;

        public SwaySplineNode(ParsedPackage package) : base(package)
        {
            _XSwayRange = GetValue<Vector2>("XSwayRange");
            _YSwayRange = GetValue<Vector2>("YSwayRange");

            if (!package.TryGetValue("XSpeed", out _XSwaySpeed))
            {
                // Speeds default to 10 units per second when the package omits them.
                _XSwaySpeed = 10;
            }
            if (!package.TryGetValue("YSpeed", out _YSwaySpeed))
            {
                _YSwaySpeed = 10;
            }
        }
        
        public override void Update(TimeSpan timeSinceUpdate)
        {
            // The direction flips only once the sway has passed a bound, so it can overshoot by up
            // to one frame's travel. For example, range (-5, 5) at speed 10 with 0.1 s frames
            // moves in steps of 1 before turning back.
            if (_XSwayDirection > 0 && _CurrentXSway > _XSwayRange.Y || _XSwayDirection < 0 && _CurrentXSway < _XSwayRange.X)
            {
                _XSwayDirection *= -1;
            }
            var xSwayTravel = _XSwaySpeed * (float) timeSinceUpdate.TotalSeconds * _XSwayDirection;
            _CurrentXSway += xSwayTravel;
            
            if (_YSwayDirection > 0 && _CurrentYSway > _YSwayRange.Y || _YSwayDirection < 0 && _CurrentYSway < _YSwayRange.X)
            {
                _YSwayDirection *= -1;
            }
            var ySwayTravel = _YSwaySpeed * (float) timeSinceUpdate.TotalSeconds * _YSwayDirection;
            _CurrentYSway += ySwayTravel;

            // Only the per-frame delta is applied: to Position when unanchored and to Offset when
            // anchored.
            if (ParentAnchor == null)
            {
                Position += new Vector2(xSwayTravel, ySwayTravel);
            }
            else
            {
                Offset += new Vector2(xSwayTravel, ySwayTravel);
            }
        }

        public override bool CanUpdate()
        {
            return Swaying && base.CanUpdate();
        }
    }
}
