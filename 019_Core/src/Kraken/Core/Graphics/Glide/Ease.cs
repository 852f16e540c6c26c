/*
 * Easing curves. Each In curve is a closed formula, and its Out and InOut forms are derived from
 * it by the two helpers at the end, so changing an In curve changes all three. Inputs run from 0
 * to 1, and up to rounding each curve maps 0 to 0 and 1 to 1. Back and Elastic leave the 0..1
 * range in between.
 */
using System;

namespace Kraken.Core.Graphics.Glide
{
    /// <summary>
    /// Easing functions for <see cref="Tween.Ease"/>: each maps the linear progress 0..1 to the eased progress
    /// </summary>
    public static class Ease
    {
        /// <summary>
        /// With this constant, BackIn dips to about -0.1 near t = 0.42 before rising to 1.
        /// </summary>
        private const float BACK_OVERSHOOT = 1.70158f;

        public static float QuadIn(float t) { return t * t; }
        public static float QuadOut(float t) { return Out(QuadIn, t); }
        public static float QuadInOut(float t) { return InOut(QuadIn, t); }

        public static float CubeIn(float t) { return t * t * t; }
        public static float CubeOut(float t) { return Out(CubeIn, t); }
        public static float CubeInOut(float t) { return InOut(CubeIn, t); }

        public static float QuartIn(float t) { return t * t * t * t; }
        public static float QuartOut(float t) { return Out(QuartIn, t); }
        public static float QuartInOut(float t) { return InOut(QuartIn, t); }

        public static float QuintIn(float t) { return t * t * t * t * t; }
        public static float QuintOut(float t) { return Out(QuintIn, t); }
        public static float QuintInOut(float t) { return InOut(QuintIn, t); }

        public static float SineIn(float t) { return 1f - (float)Math.Cos(t * Math.PI / 2); }
        public static float SineOut(float t) { return Out(SineIn, t); }
        public static float SineInOut(float t) { return InOut(SineIn, t); }

        public static float CircIn(float t) { return 1f - (float)Math.Sqrt(1f - t * t); }
        public static float CircOut(float t) { return Out(CircIn, t); }
        public static float CircInOut(float t) { return InOut(CircIn, t); }

        /// <summary>
        /// The formula gives 2^-10, about 0.001, at t = 0 rather than 0, so t ≤ 0 is pinned to
        /// exactly 0.
        /// </summary>
        public static float ExpoIn(float t) { return t <= 0f ? 0f : (float)Math.Pow(2, 10 * (t - 1)); }
        public static float ExpoOut(float t) { return Out(ExpoIn, t); }
        public static float ExpoInOut(float t) { return InOut(ExpoIn, t); }

        public static float BackIn(float t) { return t * t * ((BACK_OVERSHOOT + 1f) * t - BACK_OVERSHOOT); }
        public static float BackOut(float t) { return Out(BackIn, t); }
        public static float BackInOut(float t) { return InOut(BackIn, t); }

        public static float ElasticIn(float t)
        {
            // Any t outside (0,1) passes through unchanged. This pins the start to exactly 0,
            // where the formula would give a small nonzero value.
            if (t <= 0f || t >= 1f) return t;
            // a decaying sine wave with a period of 0.3
            return -(float)(Math.Pow(2, 10 * (t - 1)) * Math.Sin((t - 1.075) * 2 * Math.PI / 0.3));
        }
        public static float ElasticOut(float t) { return Out(ElasticIn, t); }
        public static float ElasticInOut(float t) { return InOut(ElasticIn, t); }

        public static float BounceOut(float t)
        {
            // four parabolic hops of falling height
            if (t < 1f / 2.75f) return 7.5625f * t * t;
            // The operands are evaluated left to right, so the second t already holds the shifted
            // value and the offset from the hop's centre is squared. Example: t = 0.6 gives 0.6 -
            // 0.5455 = 0.0545, then 7.5625 * 0.00298 + 0.75 ≈ 0.7725.
            if (t < 2f / 2.75f) return 7.5625f * (t -= 1.5f / 2.75f) * t + 0.75f;
            if (t < 2.5f / 2.75f) return 7.5625f * (t -= 2.25f / 2.75f) * t + 0.9375f;
            return 7.5625f * (t -= 2.625f / 2.75f) * t + 0.984375f;
        }
        /// <summary>
        /// Out applied to an out-curve gives its in-curve, because 1 - f(1 - t) is its own inverse;
        /// this is how BounceIn comes from BounceOut.
        /// </summary>
        public static float BounceIn(float t) { return Out(BounceOut, t); }
        public static float BounceInOut(float t) { return InOut(BounceIn, t); }

        /// <summary>The mirror image of an ease in: fast at the start, slow at the end</summary>
        private static float Out(Func<float, float> easeIn, float t)
        {
            // Example: QuadOut(0.25) = 1 - 0.75² = 0.4375.
            return 1f - easeIn(1f - t);
        }

        /// <summary>The ease in for the first half, its mirror image for the second</summary>
        private static float InOut(Func<float, float> easeIn, float t)
        {
            // Each half is squeezed into half the range, and the two meet at 0.5. Example:
            // QuadInOut(0.25) = QuadIn(0.5)/2 = 0.125 and QuadInOut(0.75) = 1 - QuadIn(0.5)/2 =
            // 0.875.
            return t < 0.5f ? easeIn(t * 2f) / 2f : 1f - easeIn(2f - t * 2f) / 2f;
        }
    }
}
