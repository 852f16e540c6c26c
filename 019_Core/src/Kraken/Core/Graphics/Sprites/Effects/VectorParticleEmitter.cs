using System;
using System.Collections.Generic;
using Kraken.Core.Assets;
using OpenTK;

namespace Kraken.Core.Graphics.Sprites.Effects
{
    /// <summary>
    /// Vector Particle Emitters are like the regular particle emitters except they have an array if line segments that determine the position they will spawn
    /// </summary>
    public class VectorParticleEmitter : CpuParticleSystem
    {
        /// <summary>
        /// A list containing the vectors of the line segments as well as the probability weighting of each line segment
        /// </summary>
        protected readonly List<Tuple<Vector2, Vector2, double>> _SpawnLines = new List<Tuple<Vector2, Vector2, double>>();

        /// <summary>
        /// Creates a new particle system
        /// </summary>
        /// <param name="particles">How many particles the system will have [0-65535]</param>
        public VectorParticleEmitter(int particles = 1000) : base(particles, 10, 65535)
        {
            //Defaults
            ColourMode = ColourChangeMode.LERP;
            ParticleAge = 0.1f;
            SpawnRate = 0.005f;
            Texture = TextureManager.GetTexture(@"Graphics\Effects\Particle.png", true);
            Z = 99;
            Visible = false;
            Emitting = false;
        }

        /// <summary>
        /// Calculate a spaww position for a particle
        /// </summary>
        /// <returns>a vector for the particle</returns>
        protected override Vector2 CalculateSpawnPosition()
        {
            // Weighted pick: normalised weights are subtracted until the value drops to 0 or
            // below. With weights 0.25 and 0.75 and a value of 0.6, the first step leaves 0.35 and
            // the second leaves -0.4, so index 1 is chosen.
            double value = _Random.NextDouble();
            int index;
            for (index = 0; index < _SpawnLines.Count; ++index)
            {
                value -= _SpawnLines[index].Item3;
                if (value <= 0)
                {
                    break;
                }
            }
            // Covers weights that sum to slightly under 1 through rounding, and NaN weights, which
            // never satisfy <= 0. With no spawn lines the index becomes -1 and the indexing below
            // throws.
            if (index >= _SpawnLines.Count)
            {
                index = _SpawnLines.Count - 1;
            }
            // Uniform point on the segment: 1 gives Item1, 0 gives Item2.
            float othermult = (float)_Random.NextDouble();
            return _SpawnLines[index].Item1 * othermult + _SpawnLines[index].Item2 * (1f - othermult);
        }

        /// <summary>
        /// Sets the array of vector lines that will be used to spawn the new particles
        /// </summary>
        /// <param name="newSpawnLines">The IEnumrable of vector pairs to use for the vector line</param>
        public virtual void SetSpawnLines(IEnumerable<Tuple<Vector2, Vector2>> newSpawnLines)
        {
            if (_SpawnLines.Count > 0)
            {
                _SpawnLines.Clear();
            }
            // Total length of all segments, used to turn each length into a probability weight.
            double lineLength = 0;
            List<Tuple<Vector2, Vector2, double>> newList = new List<Tuple<Vector2, Vector2, double>>();
            foreach (Tuple<Vector2, Vector2> tuple in newSpawnLines)
            {
                double length = Math.Sqrt(Math.Pow((tuple.Item1.X - tuple.Item2.X), 2) +
                                          Math.Pow((tuple.Item1.Y - tuple.Item2.Y), 2));
                newList.Add(new Tuple<Vector2, Vector2, double>(tuple.Item1, tuple.Item2, length));
                lineLength += length;
            }
            
            foreach (Tuple<Vector2, Vector2, double> tuple in newList)
            {
                // Weight is length / total, so lengths 3 and 1 give 0.75 and 0.25. If every
                // segment has zero length, 0 / 0 yields NaN weights and the last line is always
                // picked.
                _SpawnLines.Add(new Tuple<Vector2, Vector2, double>(tuple.Item1, tuple.Item2, tuple.Item3 / lineLength));
            }
        }
    }
}
