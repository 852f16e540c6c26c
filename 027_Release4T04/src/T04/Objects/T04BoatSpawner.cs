/*
 * Periodically spawns copies of randomly chosen child sprites as boats that glide horizontally
 * across the scene and are removed when they arrive. While enabled through SetEnabled, Update
 * counts down a shared timer. When the timer expires, SpawnBoat picks a direction, start height,
 * speed and template, adds a copy and tweens its Offset to the opposite side. The tween's
 * completion callback disposes and removes that copy. Dispose clears the templates and cancels any
 * running tweens.
 */
using System;
using System.Collections.Generic;
using Core.Interfaces.Core.Input;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.Graphics.Glide;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.GameLogic;
using OpenTK;

namespace T04.Objects
{
    [ObjectTag("T04BoatSpawner")]
    public sealed class T04BoatSpawner : CustomObject, IEnable
    {
        /// <summary>
        /// Static, so all spawner instances share one generator.
        /// </summary>
        private static readonly Random _Rng = new Random();

        private readonly int _MinSpawnTime;
        private readonly int _MaxSpawnTime;

        private readonly double _MoveLeftChance;

        private readonly float _LeftStartX;
        private readonly float _RightStartX;

        private readonly int _MinYOffset;
        private readonly int _MaxYOffset;

        private readonly int _MinSpeed;
        private readonly int _MaxSpeed;

        private readonly float _LeftTargetX;
        private readonly float _RightTargetX;

        private readonly List<Sprite> _PossibleBoats;

        /// <summary>
        /// Starts at zero, so the first Update with any elapsed time spawns a boat at once.
        /// </summary>
        private TimeSpan _SpawnTime = TimeSpan.Zero;

        private readonly Tweener _Tweener = new Tweener(true);

        private bool _Enabled;

        public T04BoatSpawner(ParsedPackage package) : base(package)
        {
            _MinSpawnTime = GetValue<int>("MinSpawnTime");
            _MaxSpawnTime = GetValue<int>("MaxSpawnTime");

            _MoveLeftChance = GetValue<double>("MoveLeftChance");

            _LeftStartX = GetValue<float>("LeftStartX");
            _RightStartX = GetValue<float>("RightStartX");

            _MinYOffset = GetValue<int>("MinYOffset");
            _MaxYOffset = GetValue<int>("MaxYOffset");

            _MinSpeed = GetValue<int>("MinSpeed");
            _MaxSpeed = GetValue<int>("MaxSpeed");

            _LeftTargetX = GetValue<float>("LeftTargetX");
            _RightTargetX = GetValue<float>("RightTargetX");

            _PossibleBoats = GetAll<Sprite>();
        }

        /// <summary>
        /// Gates updating on the enabled flag as well as the base condition.
        /// </summary>
        public override bool CanUpdate()
            => base.CanUpdate() && _Enabled;

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            _SpawnTime -= timeSinceLastUpdate;

            if (_SpawnTime < TimeSpan.Zero)
            {
                SpawnBoat();

                // Next excludes its upper bound, so the delay runs from MinSpawnTime up to
                // MaxSpawnTime minus one millisecond.
                _SpawnTime = TimeSpan.FromMilliseconds(_Rng.Next(_MinSpawnTime, _MaxSpawnTime));
            }
        }

        private void SpawnBoat()
        {
            var isMovingLeft = _Rng.NextDouble() > _MoveLeftChance;

            var startPos = new Vector2(isMovingLeft ? _RightStartX : _LeftStartX, _Rng.Next(_MinYOffset, _MaxYOffset));

            float speed = _Rng.Next(_MinSpeed, _MaxSpeed);

            var targetPos = new Vector2(isMovingLeft ? _LeftTargetX : _RightTargetX, startPos.Y);

            // Duration is distance over speed, e.g. from X 0 to 1000 at speed 200 gives 5; Y is
            // unchanged so only the X distance counts.
            var roughTime = (targetPos - startPos).Length / speed;

            // Copies a template so the originals in _PossibleBoats stay untouched and reusable for
            // later spawns.
            var boat = (Sprite) _PossibleBoats[_Rng.Next(_PossibleBoats.Count)].Copy();

            Add(boat);

            boat.Offset = startPos;
            // Mirrors the sprite horizontally for leftward travel so it faces its heading.
            boat.ScaleX = isMovingLeft ? -1 : 1;

            boat.Visible = true;

            _Tweener.Tween(boat, new { Offset = targetPos }, roughTime, 0f, true)
                .OnComplete(() => OnBoatAnimComplete(boat));
        }

        private void OnBoatAnimComplete(Sprite sprite)
        {
            sprite.Dispose();
            _GameObjects.Remove(sprite);
        }

        public void SetEnabled(bool toEnable)
        {
            _Enabled = toEnable;
        }

        public override void Dispose()
        {
            base.Dispose();

            _PossibleBoats.Clear();

            _Tweener.Cancel();
            _Tweener.Dispose();
        }
    }
}
