/*
 * Animates the wheel while a ring spins and when it lands. StartAnimating tints the lights and the
 * glow for the ring, starts a chase that lights one bulb at a time, and sets particles emitting.
 * Update moves the particle emitter around a circle, and CanUpdate only allows it while particles
 * are emitting. OnRingLanded stops the chase and the particles, flashes all lights, then fades the
 * glow in, holds it and fades it out. Reset cancels every tween and timer and blanks the lights
 * and glow. The scale properties keep the child sprites and the particle settings in step with one
 * factor.
 */
using Core.Common.Helper;
using Core.Interfaces.UI.CreditWheel.Components;
using Kraken.Core;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Events;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Glide;
using Kraken.Core.Graphics.Shaders;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Graphics.Sprites.Effects;
using Kraken.Core.Interfaces;
using Kraken.Core.Numbers;
using OpenTK;
using System;
using System.Collections.Generic;

namespace CreditWheel.Objects.Animations
{
    [ObjectTag("WheelSpinAnimation")]
    public sealed class WheelSpinAnimation : CustomObject, IWheelSpinAnimation
    {
        #region Fields

        /// <summary>
        /// Every light shares _LightShader, and so do the particles, so one hue change recolours
        /// all of them together.
        /// </summary>
        private readonly List<Sprite> _Lights;

        /// <summary>
        /// This single field holds either the chase's pending timer or the glow's hold timer.
        /// Cancelling it in OnRingLanded or Reset stops whichever is pending.
        /// </summary>
        private TimedCallback _LightCallback;
        private int _CurrentLight;

        private readonly Sprite _Glow;

        private readonly HsvShader _GlowShader;
        private readonly HsvShader _LightShader;

        private readonly float[] _LightHues;
        private readonly float[] _GlowHues;

        private readonly TimeSpan _LightDuration;
        private readonly float _FlashDuration;
        private readonly float _FlashSpeed;
        private readonly float _FadeDuration;
        private readonly TimeSpan _GlowDuration;

        private readonly CpuParticleSystem _SpinningParticles;
        private readonly float _ParticleRadius;
        private readonly Vector2 _ParticleOffset;
        private readonly Vector2 _ParticleStartScale;
        private readonly Vector2 _ParticleEndScale;
        private readonly Vector4 _ParticleSpawnRange;

        private bool _MoveLeft;

        private Vector2 _Scale;
        private TimeSpan _SpinTime;
        /// <summary>
        /// Multiplies the x radius of the orbit, so a negative direction mirrors the circle
        /// horizontally.
        /// </summary>
        private float _ParticleDirection;
        private float _Radius;

        #endregion

        #region Properties

        /// <summary>
        /// The Scale setters recompute the radius and particle sizes from the stored originals, so
        /// values never compound. ScaleX and ScaleY both feed the radius, so the last one set wins.
        /// For example, a ParticleRadius of 100 with ScaleX set to 0.5 gives a radius of 50.
        /// </summary>
        public float Scale
        {
            get { return _Scale.X; }
            set
            {
                _Scale = new Vector2(value, value);

                // Update all child sprites scales.
                _Glow.Scale = value;
                foreach (var light in _Lights) light.Scale = value;

                // Calculate particle effects details.
                _Radius = _ParticleRadius * value;
                _SpinningParticles.StartScale = _ParticleStartScale * value;
                _SpinningParticles.EndScale = _ParticleEndScale * value;
                _SpinningParticles.SpawnRange = _ParticleSpawnRange * value;
            }
        }

        public float ScaleX
        {
            get { return _Scale.X; }
            set
            {
                _Scale = new Vector2(value, _Scale.Y);

                // Update all child sprites scales.
                _Glow.ScaleX = value;
                foreach (var light in _Lights) light.ScaleX = value;

                // Calculate particle effects details.
                _Radius = _ParticleRadius * value;
                _SpinningParticles.StartScale = _ParticleStartScale * value;
                _SpinningParticles.EndScale = _ParticleEndScale * value;
                _SpinningParticles.SpawnRange = _ParticleSpawnRange * value;
            }
        }

        public float ScaleY
        {
            get { return _Scale.Y; }
            set
            {
                _Scale = new Vector2(_Scale.X, value);

                // Update all child sprites scales.
                _Glow.ScaleY = value;
                foreach (var light in _Lights) light.ScaleY = value;

                // Calculate particle effects details.
                _Radius = _ParticleRadius * value;
                _SpinningParticles.StartScale = _ParticleStartScale * value;
                _SpinningParticles.EndScale = _ParticleEndScale * value;
                _SpinningParticles.SpawnRange = _ParticleSpawnRange * value;
            }
        }
        #endregion

        #region Constructors

        public WheelSpinAnimation(ParsedPackage package)
            : base(package, true, false)
        {
            _Scale = Vector2.One;

            // Create glow effects.
            _GlowShader = new HsvShader();
            _Glow = Get<Sprite>("WheelFlare");
            _Glow.SetCustomShader(_GlowShader);

            // Create particle effects.
            _SpinningParticles = Get<CpuParticleSystem>();

            // Create lights.
            _LightShader = new HsvShader();
            _Lights = GetAll<Sprite>(s => s.Name.Contains("WheelLight"));
            foreach (var light in _Lights) light.SetCustomShader(_LightShader);
            _SpinningParticles.SetCustomShader(_LightShader);

            // Store original details.
            _ParticleStartScale = _SpinningParticles.StartScale;
            _ParticleEndScale = _SpinningParticles.EndScale;
            _ParticleSpawnRange = _SpinningParticles.SpawnRange;

            // Get details from package data.
            _LightDuration = TimeSpan.FromSeconds(GetValue<float>("LightDuration"));
            _FlashDuration = GetValue<float>("FlashDuration");
            _FlashSpeed = GetValue<float>("FlashSpeed");
            _FadeDuration = GetValue<float>("FadeDuration");
            _GlowDuration = TimeSpan.FromSeconds(GetValue<float>("GlowDuration"));
            _ParticleRadius = GetValue<float>("ParticleRadius");
            _ParticleOffset = GetValue<Vector2>("ParticleOffset");
            _LightHues = GetArray<float>("LightHues");
            _GlowHues = GetArray<float>("GlowHues");
        }

        #endregion

        #region Methods

        public void StartAnimating(int ringIndex, int direction)
        {
            // Set shader hues.
            _LightShader.HSVOffset = new Vector3(_LightHues[ringIndex], 1, 1);
            _GlowShader.HSVOffset = new Vector3(_GlowHues[ringIndex], 1, 1);

            // Start animation.
            _CurrentLight = 0;
            // The chase always starts from the first light, whichever direction it then moves.
            FadeCurrentLight();

            // Start particlce.
            _ParticleDirection = direction;
            _SpinningParticles.Emitting = true;

            // The emitter is placed on its circle immediately, using _SpinTime before that clock
            // is restarted for the following updates.
            _SpinningParticles.Offset = new Vector2(Equations.CalculateSinePosition(_Radius * _ParticleDirection, 1f, _SpinTime),
                Equations.CalculateCosinePosition(-_Radius, 1f, _SpinTime)) - _ParticleOffset;
            _SpinTime = TimeSpan.Zero;

            // A negative direction makes ChangeLight walk the light indices downward.
            _MoveLeft = direction < 0;
        }

        public override bool CanUpdate()
        {
            return base.CanUpdate() && _SpinningParticles.Emitting;
        }

        /// <summary>
        /// Each step shows the current light instantly, keeps it on for LightDuration, hides it
        /// instantly, moves to the next light and calls itself again. The chase loops until
        /// OnRingLanded or Reset cancels the timer. For example, 12 lights at 0.1 s each give a lap
        /// of about 1.2 s.
        /// </summary>
        private void FadeCurrentLight()
        {
            Tweener.Global.Tween(_Lights[_CurrentLight], new { Alpha = 1f }, 0f).OnComplete(() =>
            {
                _LightCallback = new TimedCallback(_LightDuration, () =>
                {
                    _LightCallback = null;

                    Tweener.Global.Tween(_Lights[_CurrentLight], new { Alpha = 0f }, 0f).OnComplete(() =>
                    {
                        ChangeLight();

                        FadeCurrentLight();
                    });
                });
            });
        }

        /// <summary>
        /// The index wraps at both ends. For example, with 8 lights, moving left from 0 goes to 7,
        /// and moving right from 7 goes to 0.
        /// </summary>
        private void ChangeLight()
        {
            if (_MoveLeft)
            {
                _CurrentLight--;
                if (_CurrentLight < 0)
                    _CurrentLight = _Lights.Count - 1;
            }
            else
            {
                _CurrentLight++;
                if (_CurrentLight >= _Lights.Count)
                    _CurrentLight = 0;
            }
        }

        public void OnRingLanded()
        {
            // Cancelling the timer stops the chase before all lights are switched to flashing.
            _LightCallback?.CancelTimer();
            _LightCallback = null;

            _SpinningParticles.Emitting = false;

            foreach (var light in _Lights)
            {
                // Any chase tween still on a light is cancelled before its alpha is forced to 0,
                // so it cannot override the flash.
                Tweener.Global.TargetCancel(light);
                light.Alpha = 0f;

                Tweener.Global.Tween(light, new { Alpha = 1f }, 0f).Flash(_FlashDuration, _FlashSpeed).OnComplete(() =>
                {
                    // Every light ends dark once its flash finishes.
                    light.Alpha = 0f;
                });
            }

            Tweener.Global.Tween(_Glow, new { Alpha = 1f }, _FadeDuration).OnComplete(() =>
            {
                // The glow holds at full alpha for GlowDuration in the shared timer slot before
                // fading out, so a Reset during the hold also stops the fade out.
                _LightCallback = new TimedCallback(_GlowDuration, () =>
                {
                    _LightCallback = null;

                    Tweener.Global.Tween(_Glow, new { Alpha = 0f }, _FadeDuration);
                });
            });
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            // The clock accumulates real elapsed time, which gives the emitter its position on the
            // circle. The radius comes from the current scale.
            _SpinTime += timeSinceLastUpdate;

            _SpinningParticles.Offset = new Vector2(Equations.CalculateSinePosition(_Radius * _ParticleDirection, 1f, _SpinTime),
                Equations.CalculateCosinePosition(-_Radius, 1f, _SpinTime)) - _ParticleOffset;
        }

        public void Reset()
        {
            foreach (var light in _Lights)
                Tweener.Global.TargetCancel(light);
            _LightCallback?.CancelTimer();
            _LightCallback = null;

            Tweener.Global.TargetCancel(_Glow);

            foreach (var light in _Lights)
                light.Alpha = 0f;
            _Glow.Alpha = 0f;

            // Stopping emission also makes CanUpdate return false, so the emitter stops moving.
            _SpinningParticles.Emitting = false;
        }
        #endregion
    }
}
