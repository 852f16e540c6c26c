/*
 * Drives two animated background effects and the rain particles they use. CloudController picks
 * random sprite copies once at construction, spaces them in equal horizontal slots, and then
 * drifts them right, wrapping at a limit. RainController toggles rain on a random countdown:
 * starting fills a grid with particle clones and fades two rainbow sprites up, while stopping lets
 * particles finish and fades the rainbows down. RainParticle moves its sprite downward only when
 * the controller calls Animate, and either wraps back up or marks itself complete.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kraken.Core;
using Kraken.Core.Assets;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Glide;
using Kraken.Core.Layout;
using OpenTK;

namespace T02.Objects
{
    #region Cloud Controller

    [ObjectTag("T02CloudController")]
    public sealed class CloudController : CustomObject
    {
        /// <summary>
        /// Shared by every CloudController instance.
        /// </summary>
        private static readonly Random _Rng = new Random();
        private readonly float _MovementSpeed;
        private readonly float _XLimit;

        private readonly List<Sprite> _Clouds = new List<Sprite>();

        public CloudController(ParsedPackage package) : base(package, true)
        {
            // Get the values from the package
            int minClouds = package.GetValue<int>("MinimumClouds");
            int maxClouds = package.GetValue<int>("MaximumClouds");
            int cloudRange = package.GetValue<int>("CloudRange");
            int minYOffset = package.GetValue<int>("MinYOffset");
            int maxYOffset = package.GetValue<int>("MaxYOffset");
            float minScale = package.GetValue<float>("MinScale");
            float scaleRange = package.GetValue<float>("ScaleRange");
            _MovementSpeed = package.GetValue<float>("MovementSpeed");
            _XLimit = package.GetValue<float>("XLimit");

            // Calculate our cloud locations and randomize the clouds
            int numClouds = _Rng.Next(minClouds, maxClouds);
            int cloudOffsetIncrement = cloudRange / numClouds;
            int offset = 0;
            List<Sprite> possibleClouds = GetAll<Sprite>();

            for (int i = 0; i < numClouds; i++)
            {
                // We need a copy of the sprite for every cloud
                Sprite cloud = (Sprite)possibleClouds[_Rng.Next(possibleClouds.Count)].Copy();
                // New copies take the controller's current visibility.
                cloud.Visible = Visible;

                AddSprite(cloud);
                _Clouds.Add(cloud);
                // X is chosen inside the current slot so the cloud's right edge stays within it:
                // with offset 250, slot 250 and width 100, this is Next(250, 400). Width is read
                // here, before the scale below is set.
                int xOffset = _Rng.Next(offset, (int)(offset + cloudOffsetIncrement - cloud.Width));
                int yOffset = _Rng.Next(minYOffset, maxYOffset);
                cloud.Offset = new Vector2(xOffset, yOffset);
                // X and Y scales are drawn separately, so each cloud's proportions vary between
                // minScale and minScale plus scaleRange.
                cloud.ScaleX = minScale + (float)_Rng.NextDouble() * scaleRange;
                cloud.ScaleY = minScale + (float)_Rng.NextDouble() * scaleRange;
                offset += cloudOffsetIncrement;
            }
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            foreach (Sprite cloud in _Clouds)
            {
                // Speed is in units per second, so motion does not depend on frame rate: speed 20
                // over 0.5 s adds 10.
                cloud.XOffset += _MovementSpeed * (float) timeSinceLastUpdate.TotalSeconds;
                if (cloud.XOffset + cloud.Width > _XLimit)
                {
                    // Subtracting the limit keeps the overshoot: with limit 1000, XOffset 950 and
                    // width 100, the cloud moves to -50 and re-enters partly off the left side.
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

    #endregion

    #region Rain Controller

    [ObjectTag("T02RainController")]
    public sealed class RainController : CustomObject
    {
        private static readonly Random _Rng = new Random();

        private readonly Sprite _RainbowLeft;
        private readonly Sprite _RainbowRight;

        /// <summary>
        /// Templates that are only cloned; they are never positioned or animated themselves.
        /// </summary>
        private readonly List<Interfaces.IRainParticle> _PossibleRainParticles;
        /// <summary>
        /// Live clones, kept after Stop so a later Start can reuse them.
        /// </summary>
        private readonly List<Interfaces.IRainParticle> _ActiveRain = new List<Interfaces.IRainParticle>();
        private readonly int _MinInitialSpawnX;
        private readonly int _MaxInitialSpawnX;
        private readonly float _InitialSpawnY;
        private readonly float _SpawnXIncrement;
        private readonly float _SpawnYIncrement;
        private readonly float _MaxX;
        private readonly float _MaxY;

        private readonly float _RainbowMaxAlpha;
        private readonly float _RainbowFadeTime;
        private readonly int _MinWaitTime;
        private readonly int _MaxWaitTime;

        private readonly Tweener _Tweener = new Tweener();
        /// <summary>
        /// Time left until the next start or stop toggle.
        /// </summary>
        private TimeSpan _Countdown;
        private bool _Raining;

        public RainController(ParsedPackage package) : base(package, true)
        {
            _RainbowLeft = Get<Sprite>("T02Layer2RainbowL");
            _RainbowRight = Get<Sprite>("T02Layer2RainbowR");
            _PossibleRainParticles = GetAll<Interfaces.IRainParticle>();
            _MinInitialSpawnX = GetValue<int>("MinInitialSpawnX");
            _MaxInitialSpawnX = GetValue<int>("MaxInitialSpawnX");
            _InitialSpawnY = GetValue<float>("InitialSpawnY");
            _SpawnXIncrement = GetValue<float>("SpawnXIncrement");
            _SpawnYIncrement = GetValue<float>("SpawnYIncrement");
            _MaxX = GetValue<float>("MaxX");
            _MaxY = GetValue<float>("MaxY");
            _RainbowMaxAlpha = GetValue<float>("RainbowMaxAlpha");
            _RainbowFadeTime = GetValue<float>("RainbowFadeTime");
            _MinWaitTime = GetValue<int>("MinWaitTime");
            _MaxWaitTime = GetValue<int>("MaxWaitTime");
            // Waits are whole seconds from MinWaitTime to MaxWaitTime minus one.
            _Countdown = TimeSpan.FromSeconds(_Rng.Next(_MinWaitTime, _MaxWaitTime));
        }

        public void Start()
        {
            // Prevents a second start from spawning a second grid of particles.
            if (_Raining)
            {
                return;
            }

            _Raining = true;
            Vector2 nextSpawnOffset = new Vector2(_Rng.Next(_MinInitialSpawnX, _MaxInitialSpawnX), _InitialSpawnY);
            // Only the first Start creates clones. Later starts reuse the existing clones in list
            // order and stop early if the grid would need more than were made.
            bool needNewObjects = _ActiveRain.Count == 0;
            int currentItemCount = 0;
            while (nextSpawnOffset.Y < _MaxY)
            {
                Interfaces.IRainParticle particle;
                if (needNewObjects)
                {
                    particle = _PossibleRainParticles[_Rng.Next(_PossibleRainParticles.Count)].Clone();
                    // Clones that are game objects are added as children of this object.
                    if (particle is GameObject gameObject)
                    {
                        // We need to manually add the game object to this CustomObject
                        Add(gameObject);
                    }
                    _ActiveRain.Add(particle);
                }
                else
                {
                    // No need to make new objects if we already have enough to fill the screen
                    if (currentItemCount >= _ActiveRain.Count)
                    {
                        break; // Stop looping because we can't get more rain drops
                    }
                    particle = _ActiveRain[currentItemCount++];
                }

                particle.SetSpawnOffset(nextSpawnOffset);
                // Repeat makes the particle wrap back up instead of completing.
                particle.Repeat = true; // Always want to repeat!
                particle.StartAnimation();

                // Calculate Next Sprite Position
                nextSpawnOffset.X += _SpawnXIncrement;
                if (nextSpawnOffset.X > _MaxX)
                {
                    nextSpawnOffset.X = _Rng.Next(_MinInitialSpawnX, _MaxInitialSpawnX);
                    nextSpawnOffset.Y += _SpawnYIncrement;
                }
            }

            // Tween the rainbow alpha values up
            _Tweener.Tween(_RainbowLeft, new { Alpha = _RainbowMaxAlpha }, _RainbowFadeTime, 0f);
            _Tweener.Tween(_RainbowRight, new { Alpha = _RainbowMaxAlpha }, _RainbowFadeTime, 0f);
        }

        public void Stop()
        {
            // Particles are not hidden here. Clearing Repeat lets each one finish its current fall
            // and mark itself complete.
            _Raining = false;
            foreach (Interfaces.IRainParticle activeRain in _ActiveRain)
            {
                activeRain.Repeat = false;
            }

            // Tween the rainbow alpha values down to 0
            _Tweener.Tween(_RainbowLeft, new { Alpha = 0 }, _RainbowFadeTime, 0f);
            _Tweener.Tween(_RainbowRight, new { Alpha = 0 }, _RainbowFadeTime, 0f);
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            // Completed particles are skipped but stay in the list; StartAnimation clears their
            // Complete flag when they are reused.
            foreach (var rainSprite in _ActiveRain.Where(s => !s.Complete))
            {
                rainSprite.Animate(timeSinceLastUpdate);
            }

            _Countdown -= timeSinceLastUpdate;
            // On expiry the state flips between raining and dry, and a fresh random wait is drawn.
            if (_Countdown < TimeSpan.Zero)
            {
                if (_Raining)
                {
                    Stop();
                }
                else
                {
                    Start();
                }

                _Countdown = TimeSpan.FromSeconds(_Rng.Next(_MinWaitTime, _MaxWaitTime));
            }
        }

        public override void Dispose()
        {
            base.Dispose();
            _ActiveRain.Clear();
            _PossibleRainParticles.Clear();
            // Cancelling stops pending fades before the tweener is disposed.
            _Tweener.Cancel();
            _Tweener.Dispose();
        }
    }

    #endregion

    #region Rain Particle

    [ObjectTag("T02RainParticle")]
    public sealed class RainParticle : CustomObject, Interfaces.IRainParticle
    {
        private readonly Sprite _Sprite;
        private readonly float _YVelocity;
        private readonly float _MaxY;
        private readonly float _ScreenHeight;

        /// <summary>
        /// Read by OnAnimComplete to choose between wrapping and completing.
        /// </summary>
        public bool Repeat { get; set; }

        public bool Complete { get; private set; }

        /// <summary>
        /// Template path: reads the sprite and values from the package and the screen height from
        /// the container named "ScreenContainer".
        /// </summary>
        public RainParticle(ParsedPackage package) : base(package, true)
        {
            _Sprite = Get<Sprite>();
            _YVelocity = GetValue<float>("YVelocity");
            _MaxY = GetValue<float>("MaxY");
            _ScreenHeight = Container.GetContainerByName("ScreenContainer").Height;
        }

        /// <summary>
        /// Clone path: copies the template's sprite and adds the copy as a child, so each clone
        /// moves its own sprite, and shares the numeric settings.
        /// </summary>
        private RainParticle(RainParticle cloneFrom) : base(true)
        {
            _Sprite = cloneFrom._Sprite.Copy() as Sprite;
            Add(_Sprite);
            _YVelocity = cloneFrom._YVelocity;
            _MaxY = cloneFrom._MaxY;
            _ScreenHeight = cloneFrom._ScreenHeight;
        }

        public void SetSpawnOffset(Vector2 offset)
        {
            _Sprite.Offset = offset;
        }

        public void StartAnimation()
        {
            // Clearing Complete makes the controller's Update animate the particle again.
            Complete = false;
            Visible = true;
            _Sprite.Visible = true;
        }

        public void Animate(TimeSpan timeSinceUpdate)
        {
            // Positive velocity moves the sprite down: 300 per second over 0.1 s adds 30.
            _Sprite.YOffset += _YVelocity * (float)timeSinceUpdate.TotalSeconds;
            if (_Sprite.YOffset >= _MaxY)
            {
                OnAnimComplete();
            }
        }

        public Interfaces.IRainParticle Clone()
        {
            return new RainParticle(this);
        }

        private void OnAnimComplete()
        {
            if (Repeat)
            {
                // Moves the sprite up by one screen plus its own height while keeping the
                // overshoot. For example, with screen 720, height 40 and YOffset 805, the sprite
                // moves to 45.
                _Sprite.YOffset -= (_ScreenHeight + _Sprite.Height);
            }
            else
            {
                Complete = true;            
            }
        }

        /// <summary>
        /// Motion is driven only by the controller calling Animate.
        /// </summary>
        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            // Required, but we don't use here!
        }
    }

    #endregion
}
