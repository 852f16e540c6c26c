using System;

namespace Kraken.Core.Numbers {
    public static class Equations {
        /// <summary>
        /// Calculates the vertical position of a sin wave
        /// </summary>
        /// <param name="amplitude">The amplitude of the sin wave</param>
        /// <param name="frequency">The Frequency of the sin wave</param>
        /// <param name="time">The time elapsed in the sin wave</param>
        /// <returns>The position of the sin wave between -amplitude , amplitude</returns>
        public static float CalculateSinePosition( float amplitude, float frequency, TimeSpan time ) {

            // Frequency is in cycles per second. For example, frequency 0.25 at 1 s gives sin(π/2)
            // = 1, which returns the full amplitude.
            return amplitude * ( float )Math.Sin( 2 * Math.PI * frequency * time.TotalSeconds );
	        }

        /// <summary>
        /// Calculates the vertical position of a cosine wave
        /// </summary>
        /// <param name="amplitude">The amplitude of the sin wave</param>
        /// <param name="frequency">The Frequency of the sin wave</param>
        /// <param name="time">The time elapsed in the cosine wave</param>
        /// <returns>The position of the cosine wave between -amplitude , amplitude</returns>
        public static float CalculateCosinePosition( float amplitude, float frequency, TimeSpan time ) {
            // At time zero this returns the full amplitude, where the sine version returns 0.
            return amplitude * ( float )Math.Cos( 2 * Math.PI * frequency * time.TotalSeconds );
	        }

		/// <summary>
		/// Logistic curve of elapsed seconds: 0.5 at zero, approaching 1 as time grows and 0 for
		/// negative time.
		/// </summary>
		public static float CalculateSigmoidPosition( TimeSpan time ) {
			return 1 / ( 1 + ( float )Math.Exp( -time.TotalSeconds ) );
		}
    }
}
