/*
 * RGBA colour with float channels. It provides presets, construction from byte channels or a
 * packed value, exact equality, scaling and addition. It also has explicit conversions to and from
 * OpenTK's Vector4, with X, Y, Z and W holding R, G, B and A.
 */
using OpenTK;

namespace Kraken.Core.Graphics
{
    /// <summary>
    /// A colour with red, green, blue and alpha channels, each between 0.0 and 1.0
    /// </summary>
    public struct Colour
    {
        public float R;
        public float G;
        public float B;
        public float A;

        public static readonly Colour White = new Colour(1f, 1f, 1f, 1f);
        public static readonly Colour Black = new Colour(0f, 0f, 0f, 1f);
        public static readonly Colour Red = new Colour(1f, 0f, 0f, 1f);
        public static readonly Colour Green = new Colour(0f, 1f, 0f, 1f);
        public static readonly Colour Yellow = new Colour(1f, 1f, 0f, 1f);

        /// <summary>
        /// An opaque colour
        /// </summary>
        public Colour(float r, float g, float b) : this(r, g, b, 1f)
        {
        }

        public Colour(float r, float g, float b, float a)
        {
            R = r;
            G = g;
            B = b;
            A = a;
        }

        /// <summary>
        /// Builds a colour from channels between 0 and 255
        /// </summary>
        public static Colour FromRgb(int r, int g, int b, int a)
        {
            // Each channel is divided by 255, so 128 gives about 0.502. Values outside 0..255 are
            // not clamped.
            return new Colour(r / 255f, g / 255f, b / 255f, a / 255f);
        }

        /// <summary>
        /// Builds a colour from a packed 0xRRGGBBAA value
        /// </summary>
        public static Colour FromRgba(uint rgba)
        {
            // Example: 0xFF800040 gives R 0xFF→1.0, G 0x80→0.502, B 0x00→0 and A 0x40→0.251.
            return FromRgb((int)(rgba >> 24) & 0xFF, (int)(rgba >> 16) & 0xFF, (int)(rgba >> 8) & 0xFF, (int)rgba & 0xFF);
        }

        public static bool operator ==(Colour a, Colour b)
        {
            // Floats are compared exactly, so colours reached by different arithmetic can differ
            // in the last bit and compare unequal.
            return a.R == b.R && a.G == b.G && a.B == b.B && a.A == b.A;
        }

        public static bool operator !=(Colour a, Colour b)
        {
            return !(a == b);
        }

        public static Colour operator *(Colour colour, float factor)
        {
            // Alpha is scaled as well: White * 0.5 gives (0.5, 0.5, 0.5, 0.5), which fades the
            // colour as well as darkening it.
            return new Colour(colour.R * factor, colour.G * factor, colour.B * factor, colour.A * factor);
        }

        public static Colour operator +(Colour a, Colour b)
        {
            // Sums are not clamped: Red + Green gives Yellow, but White + White gives channels of
            // 2.
            return new Colour(a.R + b.R, a.G + b.G, a.B + b.B, a.A + b.A);
        }

        public static explicit operator Vector4(Colour colour)
        {
            return new Vector4(colour.R, colour.G, colour.B, colour.A);
        }

        public static explicit operator Colour(Vector4 vector)
        {
            return new Colour(vector.X, vector.Y, vector.Z, vector.W);
        }
    }
}
