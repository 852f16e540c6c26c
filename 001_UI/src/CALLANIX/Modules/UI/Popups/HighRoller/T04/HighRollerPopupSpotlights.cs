/*
 * Sweeps two spotlight sprites back and forth between a minimum and maximum rotation angle read
 * from the package, and passes every scale setting on to both sprites. The constructor finds the
 * sprites by this object's name plus a suffix, sets each rotation pivot from a configured x and
 * the sprite's height, reads the angle range and travel time, then starts the sweep. Each light
 * starts at its own random angle, so the two do not move in step.
 */
using System;
using Core.Common.Helper;
using Core.Interfaces.Core;
using Kraken.Core;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Glide;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Interfaces;
using OpenTK;

namespace CALLANIX.Modules.UI.Popups.HighRoller.T04
{
    [ObjectTag("HighRollerPopupSpotlights")]
    public class HighRollerPopupSpotlights : CustomObject, IScalable, IScaleOrigin
    {
        private readonly Sprite _LeftSpotlight, _RightSpotlight;
        /// <summary>
        /// Seeded from the tick count, so two instances created within the same tick get the same
        /// random sequence and start at identical angles.
        /// </summary>
        private readonly Random _Rnd = new Random(Environment.TickCount);
        private readonly Tweener _Tweener = new Tweener(true);

        private readonly float _MinAngle, _MaxAngle, _TravelTime;

        private float _Scale, _ScaleX, _ScaleY;
        private Vector2 _ScaleOrigin;

        public float Scale { get => this._Scale; set { this._Scale = value; this._LeftSpotlight.Scale = value; this._RightSpotlight.Scale = value; } }

        public float ScaleX { get => this._ScaleX; set { this._ScaleX = value; this._LeftSpotlight.ScaleX = value; this._RightSpotlight.ScaleX = value; } }

        public float ScaleY { get => this._ScaleY; set { this._ScaleY = value; this._LeftSpotlight.ScaleY = value; this._RightSpotlight.ScaleY = value; } }

        public Vector2 ScaleOrigin { get => this._ScaleOrigin; set { this._ScaleOrigin = value; this._LeftSpotlight.ScaleOrigin = value; this._RightSpotlight.ScaleOrigin = value; } }

        public void SetWorldScaleOrigin(Vector2 worldOrigin)
        {
            this._LeftSpotlight.SetWorldScaleOrigin(worldOrigin);
            this._RightSpotlight.SetWorldScaleOrigin(worldOrigin);
        }

        public HighRollerPopupSpotlights(ParsedPackage package) : base(package)
        {
            this._LeftSpotlight = Get<Sprite>(this.Name + "-SpotlightLeft");
            this._RightSpotlight = Get<Sprite>(this.Name + "-SpotlightRight");

            // The pivot's y equals the sprite's height, so each light turns around a point on its
            // far edge in y rather than around its centre.
            this._LeftSpotlight.RotationOrigin = new Vector2(GetValue<float>("LeftLightRotationOriginX"), this._LeftSpotlight.Height);
            this._RightSpotlight.RotationOrigin = new Vector2(GetValue<float>("RightLightRotationOriginX"), this._RightSpotlight.Height);

            this._MinAngle = GetValue<float>("MinAngle");
            this._MaxAngle = GetValue<float>("MaxAngle");
            this._TravelTime = GetValue<float>("TravelTime");

            StartSweeping();
        }

        private void StartSweeping()
        {
            foreach (Sprite spotlightSprite in new[] {this._LeftSpotlight, this._RightSpotlight})
            {
                double rnd = this._Rnd.NextDouble();
                // Maps rnd from [0, 1) onto [MinAngle, MaxAngle). For example, MinAngle -20,
                // MaxAngle 20 and rnd 0.25 give -10.
                float randomAngle = (float)rnd * (this._MaxAngle - this._MinAngle) + this._MinAngle;

                spotlightSprite.Rotation = randomAngle;

                // The first leg reuses rnd for its duration, so the time taken scales with the
                // distance to MinAngle. In the example above, the light reaches MinAngle after
                // 0.25 * TravelTime, which matches the pace of the repeating, reflecting sweep
                // that follows.
                this._Tweener.Tween(spotlightSprite, new {Rotation = this._MinAngle}, (float)(this._TravelTime * rnd), 0).Ease(Ease.SineInOut).OnComplete(() =>
                    this._Tweener.Tween(spotlightSprite, new {Rotation = this._MaxAngle}, this._TravelTime, 0).Ease(Ease.SineInOut).Repeat(-1).Reflect());
            }
        }

        public override void Update(TimeSpan timeSinceLastUpdate) { }
    }
}
