/*
 * Produces a flock of crows by cloning the first ICrow child under this object. SpawnAmbients
 * rolls one direction for the whole flock, then gives each clone its own height, scale and speed.
 * It returns them without activating them, so the caller must call Activate before they move.
 * Update does nothing; all the work happens in SpawnAmbients.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.ErrorManagement.Exceptions;
using Core.Interfaces.Towns.Objects.Ambients;
using Kraken.Core.GameLogic;
using T01.Interfaces.Ambients;

namespace T01.Objects.Ambients
{
    [ObjectTag("T01CrowSpawner")]
    public sealed class CrowSpawner : CustomObject, IAmbientSpawner
    {
        private readonly ICrow _Crow;

        private readonly int _MinCrows;
        private readonly int _MaxCrows;
        private readonly double _LeftMoveChance;
        private readonly int _MaxY;
        private readonly int _MinY;
        private readonly float _MinSpeed;
        private readonly float _SpeedRange;
        private readonly float _MinScale;
        private readonly float _ScaleRange;
        private readonly float _LeftStartX;
        private readonly float _RightStartX;

    #region Private Fields
    private static readonly Random _Rng = new Random();

		#endregion

		#region Constructor
		public CrowSpawner(ParsedPackage package) : base(package, true, true)
		{
            // Step 1: Parse off any settings
            _MinCrows = package.GetValue<int>("MinCrows");
		    _MaxCrows = package.GetValue<int>("MaxCrows");
		    _LeftMoveChance = package.GetValue<double>("LeftMoveChance");
            _MinY = package.GetValue<int>("MinY");
            _MaxY = package.GetValue<int>("MaxY");
		    _LeftStartX = package.GetValue<float>("LeftStartX");
		    _RightStartX = package.GetValue<float>("RightStartX");
            _MinSpeed = package.GetValue<float>("MinSpeed");
		    _SpeedRange = package.GetValue<float>("SpeedRange");
		    _MinScale = package.GetValue<float>("MinScale");
		    _ScaleRange = package.GetValue<float>("ScaleRange");

		    // Step 2: Get our crow, error if not present
		    _Crow = GetAll<ICrow>().FirstOrDefault();
            // Spawning clones this crow, so a layout without one fails at construction rather than
            // at spawn time.
            if (_Crow == null)
            {
                throw new BadLayoutXML("The crow spawner does not have a crow defined");
            }
		}
		#endregion

        public List<IAmbient> SpawnAmbients()
        {
            // Upper bound is exclusive: MinCrows 2 and MaxCrows 5 give 2 to 4 crows, and equal
            // values give exactly that number.
            var count = _Rng.Next(_MinCrows, _MaxCrows);

            var crows = new List<IAmbient>();

            // Same direction for all crows
            var isMovingRight = _Rng.NextDouble() > _LeftMoveChance;

            // Clone our crow the count we decided
            for (var i = 0; i < count; i++)
            {
                // Uniform in [MinScale, MinScale + ScaleRange); the speed below follows the same
                // pattern, e.g. MinSpeed 80 and SpeedRange 40 give 80 up to 120.
                var scale = _MinScale + (float)_Rng.NextDouble() * _ScaleRange;
                
                // Each clone is a separate crow with its own sprite copies; Clone returns
                // IAmbient, so it is cast back to ICrow.
                var crow = _Crow.Clone() as ICrow;
                
                // When isMovingRight is true (the roll beats LeftMoveChance, about 70% of the time
                // for 0.3), each crow starts at RightStartX with a negated X scale and a negative
                // speed, so its XOffset falls in Crow.Update; otherwise it starts at LeftStartX
                // with positive scale and speed.
                var xOffset = isMovingRight ? _RightStartX : _LeftStartX;
                var yOffset = _Rng.Next(_MinY, _MaxY);
                
                crow.SetInitialOffset(new OpenTK.Vector2(xOffset, yOffset));
                crow.SetScale(new OpenTK.Vector2(isMovingRight ? -scale : scale, scale));
                
                var speed = _MinSpeed + (float)_Rng.NextDouble() * _SpeedRange;
                crow.SetSpeed(isMovingRight ? -speed : speed);

                crows.Add(crow);
            }

            // The crows are not added as children here; the caller receives and owns them.
            return crows;
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {

        }
    }
}
