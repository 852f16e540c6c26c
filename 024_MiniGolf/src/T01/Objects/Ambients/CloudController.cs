/*
 * Fills a strip of sky with a random number of cloud sprites copied from the object's own Sprite
 * children. Each copy goes in its own horizontal slot with a random height and scale. Update
 * scrolls the clouds at a constant speed and moves each one back by XLimit once its right edge
 * passes that limit.
 */
using System;
using System.Collections.Generic;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.GameLogic;
using OpenTK;

namespace T01.Objects.Ambients
{
    [ObjectTag("T01CloudController")]
    public sealed class CloudController : CustomObject
    {
        private static readonly Random _Rng = new Random();

        private readonly List<Sprite> _Clouds = new List<Sprite>();

        private readonly float _MovementSpeed;
        private readonly float _XLimit;

        public CloudController(ParsedPackage package) : base(package)
        {
            var lowestCount = package.GetValue<int>("MinimumClouds");
            var highestCount = package.GetValue<int>("MaximumClouds");

            var xRange = package.GetValue<int>("CloudRange");
            var minYOffset = package.GetValue<int>("MinYOffset");
            var maxYOffset = package.GetValue<int>("MaxYOffset");

            var scaleMin = package.GetValue<float>("MinScale");
            var scaleRange = package.GetValue<float>("ScaleRange");
            
            _MovementSpeed = package.GetValue<float>("MovementSpeed");
            _XLimit = package.GetValue<float>("XLimit");

            // Upper bound is exclusive, so MinimumClouds 3 and MaximumClouds 6 give 3 to 5 clouds;
            // a result of zero would make the division below fail.
            var cloudCount = _Rng.Next(lowestCount, highestCount);

            // Integer width of each cloud's slot, e.g. CloudRange 1000 with 4 clouds gives 250.
            var xStep = xRange/cloudCount;

            var xStep0 = 0;
            var allClouds = GetAll<Sprite>();
            for (var i = 0; i < cloudCount; i++)
            {
                var randomCloud = allClouds[_Rng.Next(allClouds.Count)].Copy() as Sprite;
                randomCloud.Visible = this.Visible;

                AddSprite(randomCloud);
                _Clouds.Add(randomCloud);

                // Keeps the cloud in its slot: in a 250-wide slot starting at 500, a 100-wide
                // cloud lands at 500 to 649.
                var xOffset = _Rng.Next(xStep0, (int) (xStep0 + xStep - randomCloud.Width));
                var yOffset = _Rng.Next(minYOffset, maxYOffset);

                randomCloud.Offset = new Vector2(xOffset, yOffset);
                randomCloud.ScaleX = scaleMin + (float)_Rng.NextDouble() * scaleRange;
                randomCloud.ScaleY = scaleMin + (float)_Rng.NextDouble() * scaleRange;

                xStep0 += xStep;
            }
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            foreach (var cloud in _Clouds)
            {
                cloud.XOffset += _MovementSpeed*(float) timeSinceLastUpdate.TotalSeconds;
                // With XLimit 1200, a 200-wide cloud at XOffset 1001 has its right edge at 1201,
                // so it jumps to -199 and re-enters from the left.
                if (cloud.XOffset + cloud.Width > _XLimit)
                {
                    cloud.XOffset -= _XLimit;
                }
            }
        }

        public override void Dispose()
        {
            base.Dispose();
            _Clouds.Clear();
        }
    }
}
