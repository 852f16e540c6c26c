/*
 * Linear interpolation: p 0 gives a and p 1 gives b, so Lerp(10, 20, 0.25) is 12.5.
 */
namespace Core.Common.Helper
{
    public static class MathMethods
    {
        public static float Lerp(float a, float b, float p)
        {
            return (a * (1 - p)) + (b * p);
        }
    }
}
