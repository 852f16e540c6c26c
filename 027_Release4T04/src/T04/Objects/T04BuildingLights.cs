/*
 * Moves each child light sprite among a fixed set of configured window positions at random
 * intervals, never placing two lights on the same spot. Each light has its own countdown in
 * _LightPool. When the countdown runs out, the light takes a free position and its previous one
 * returns to the free list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.GameLogic;
using OpenTK;

namespace T04.Objects
{
    [ObjectTag("T04BuildingLights")]
    public sealed class T04BuildingLights : CustomObject
    {
        private static readonly Random _Rng = new Random();

        private readonly int _MinChangeTime;
        private readonly int _MaxChangeTime;

        private readonly List<Vector2> _Positions = new List<Vector2>();
        private readonly List<Vector2> _AvailablePositions;

        private readonly List<Sprite> _Lights;

        private readonly Dictionary<Sprite, TimeSpan> _LightPool = new Dictionary<Sprite, TimeSpan>();

        public T04BuildingLights(ParsedPackage package) : base(package)
        {
            _MinChangeTime = GetValue<int>("MinChangeTime");
            _MaxChangeTime = GetValue<int>("MaxChangeTime");

            var i = 0;
            // Reads LightPosition-0, LightPosition-1 and so on, stopping at the first missing
            // index.
            while (package.TryGetValue($"LightPosition-{i++}", out Vector2 pos))
                _Positions.Add(pos);

            _AvailablePositions = _Positions.ToList();
            _Lights = GetAll<Sprite>();

            foreach (var light in _Lights)
            {
                _LightPool.Add(light, TimeSpan.Zero);
                SetLightPosition(light);
            }
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            foreach (var light in _Lights)
            {
                _LightPool[light] -= timeSinceLastUpdate;

                if (_LightPool[light] < TimeSpan.Zero)
                {
                    var oldPos = light.Offset;

                    SetLightPosition(light);
                    // The old spot is freed only after the new one is chosen, so a light never
                    // picks the place it is leaving.
                    _AvailablePositions.Add(oldPos);
                }
            }
        }

        private void SetLightPosition(Sprite light)
        {
            var targetIndex = _Rng.Next(_AvailablePositions.Count);
            var pos = _AvailablePositions[targetIndex];

            // Removes by value; holding a position out of the list is what keeps two lights apart.
            _AvailablePositions.Remove(pos);

            light.Offset = pos;
            _LightPool[light] = TimeSpan.FromMilliseconds(_Rng.Next(_MinChangeTime, _MaxChangeTime));
        }
    }
}
