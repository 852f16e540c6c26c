/*
 * Swings two spotlight sprites back and forth as mirror images, rotating between minus and plus
 * MaximumRotation at RotationSpeed per second.
 */
using System;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.GameLogic;

namespace T04.Objects
{
    [ObjectTag("T04Spotlights")]
    public sealed class T04Spotlights : CustomObject
    {
        private readonly float _MaximumRotation;

        private readonly Sprite _LeftSpotlight;
        private readonly Sprite _RightSpotlight;

        private readonly float _RotationSpeed;

        private float _Direction;
        private float _CurrentRotation;

        public T04Spotlights(ParsedPackage package) : base(package)
        {
            var leftSpotlightName = GetValue<string>("LeftSpotlightName");
            _LeftSpotlight = Get<Sprite>(leftSpotlightName);

            var rightSpotlightName = GetValue<string>("RightSpotlightName");
            _RightSpotlight = Get<Sprite>(rightSpotlightName);

            _MaximumRotation = GetValue<float>("MaximumRotation");

            _RotationSpeed = GetValue<float>("RotationSpeed");

            _CurrentRotation = GetValue<float>("StartRotation");

            _Direction = 1;
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            _CurrentRotation += (_Direction * (float)(_RotationSpeed * timeSinceLastUpdate.TotalSeconds));

            // On overshoot the angle is clamped to the limit and the direction flips, e.g. with
            // max 30 and speed 20, at 25 moving up, 0.5 s gives 35, so it is set to 30 and starts
            // moving down.
            if (Math.Abs(_CurrentRotation) > _MaximumRotation)
            {
                _CurrentRotation = _MaximumRotation * _Direction;
                _Direction *= -1;
            }

            _LeftSpotlight.Rotation = _CurrentRotation;
            // Negated so the right light swings opposite the left.
            _RightSpotlight.Rotation = -_CurrentRotation;
        }
    }
}
