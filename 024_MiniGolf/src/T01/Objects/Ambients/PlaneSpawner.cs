/*
 * Spawns one randomised plane per request by cloning a template plane. The constructor reads
 * speed, scale and landing-chance settings from the package and takes the first IPlane from
 * base.GetAll as the template. Each SpawnAmbients call clones that template and gives the copy a
 * random speed and scale. A landing plane gets a negated speed and a negative horizontal scale.
 * Update does nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Interfaces.Towns.Objects.Ambients;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.ErrorManagement.Exceptions;
using Kraken.Core.GameLogic;
using OpenTK;
using T01.Interfaces.Ambients;

namespace T01.Objects.Ambients
{
	[ObjectTag("T01PlaneSpawner")]
	public sealed class PlaneSpawner : CustomObject, IAmbientSpawner
    {
        public PlaneSpawner(ParsedPackage package)
            :base(package)
        {
            this._MinSpeed = package.GetValue<float>("MinSpeed");
            this._SpeedRange = package.GetValue<float>("SpeedRange");
            this._MinScale = package.GetValue<float>("MinScale");
            this._ScaleRange = package.GetValue<float>("ScaleRange");
            this._LandingChance = package.GetValue<double>("LandingChance");

            // If base.GetAll yields no IPlane, construction fails with BadLayoutXML.
            this._Plane = base.GetAll<IPlane>().FirstOrDefault();

            if (this._Plane == null)
            {
                throw new BadLayoutXML("PlaneSpawner needs to have an IPlane defined to clone from");
            }
        }

        public override void Update(TimeSpan timeSinceLastUpdate) { }
        
        public List<IAmbient> SpawnAmbients()
        {
            List<IAmbient> ambientsToSpawn = new List<IAmbient>();

            // isLanding is true when the draw exceeds _LandingChance, so a LandingChance of 0.8
            // makes about one spawn in five a landing plane.
            bool isLanding = PlaneSpawner._Rng.NextDouble() > this._LandingChance;

            // NextDouble is in [0, 1), so scale falls in [MinScale, MinScale + ScaleRange); with
            // MinScale 0.5, ScaleRange 0.5 and a draw of 0.4 the scale is 0.7.
            float scale = this._MinScale + (float)PlaneSpawner._Rng.NextDouble() * this._ScaleRange;
            float speed = this._MinSpeed + (float)PlaneSpawner._Rng.NextDouble() * this._SpeedRange;

            IPlane plane = (IPlane)this._Plane.Clone();

            // Landing negates both the speed and the x scale, while the y scale stays positive.
            plane.SetSpeed(isLanding ? -speed : speed);
            plane.SetScale(new Vector2(isLanding ? -scale : scale, scale));
            ambientsToSpawn.Add(plane);

            return ambientsToSpawn;
        }

        private readonly IPlane _Plane;
        private readonly float _MinSpeed;
        private readonly float _SpeedRange;
        private readonly float _MinScale;
        private readonly float _ScaleRange;
        private readonly double _LandingChance;

        /// <summary>
        /// Static, so every spawner shares one generator.
        /// </summary>
        private static readonly Random _Rng = new Random();
    }
}
