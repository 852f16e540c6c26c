using System;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Graphics.Sprites.Effects;

namespace Core.Common.Objects.Animations
{
    public class RotatingParticles : CpuParticleSystem
    {
        /// <summary>
        /// Determines the way that particles will change their rotation over time after being emitted
        /// </summary>
        public enum RotationChangeMode
        {
            /// <summary>
            /// Particles will not change once emitted
            /// </summary>
            NONE,
            /// <summary>
            /// Particles will lerp between their start time and end time over the course of their lifetime
            /// </summary>
            LERP,
            /// <summary>
            /// Each particles changes from the start rotation to end rotation are completely random
            /// this change is applied at the birth of the particle and doesn't change over time
            /// </summary>
            RANDOM
        }

        public RotationChangeMode RotationMode { get; set; }
        /// <summary>
        /// Determines the starting rotation for each particle to start at
        /// </summary>
        public float StartRotation { get; set; }
        /// <summary>
        /// If the <see cref="RotationMode"/> is set to LERP this determines the point at which
        /// prticle age 1 (end) will map to, lerping the rotation of all particles
        /// </summary>
        public float EndRotation { get; set; }

        public RotatingParticles(int maximumParticles, int particlesToEmitPerSec = 10, int zOffset = ushort.MaxValue) : base(maximumParticles, particlesToEmitPerSec, zOffset)
        {
        }

        /// <summary>
        /// The base attributes are set first so the rotation chosen here is not overwritten. LERP
        /// starts at StartRotation until UpdateParticle takes over.
        /// </summary>
        protected override void SetParticleAttributes(ref Particle particle)
        {
            base.SetParticleAttributes(ref particle);
            switch (RotationMode)
            {
                case RotationChangeMode.LERP:
                case RotationChangeMode.NONE:
                    particle.Rotation = StartRotation;
                   break;
                case RotationChangeMode.RANDOM:
                    float diffRand = (float) _Random.NextDouble();
                    // The weight is random and fixed at birth. Start 0, End 1 and diffRand 0.25
                    // give 0.75, so the result always lies between the two rotations.
                    float rotation = StartRotation * diffRand + EndRotation * (1-diffRand);
                    particle.Rotation = rotation;
                    break;
            }
        }
        protected override void UpdateParticle(ref Particle particle, TimeSpan timeSinceLastUpdate)
        {
            base.UpdateParticle(ref particle, timeSinceLastUpdate);
            if (RotationMode == RotationChangeMode.LERP)
            {
                for (int i = 0; i < _Particles.Length; i++)
                {
                    if (!_Particles[i].IsAlive()) continue;
                    // With Start 0, End 2 and Age 0.25, the rotation is 1.5. Age 0 yields
                    // EndRotation and Age 1 yields StartRotation.
                    _Particles[i].Rotation = StartRotation * _Particles[i].Age + EndRotation * (1 - _Particles[i].Age);
                }
            }
        }
    }

}
