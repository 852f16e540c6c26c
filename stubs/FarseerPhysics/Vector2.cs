// Stand-in for XNA's Microsoft.Xna.Framework.Vector2 as Farseer Physics uses it, with the conversion from OpenTK.Vector2 that Kraken's PhysicsSystem relies on.
namespace Microsoft.Xna.Framework
{
    public struct Vector2
    {
        public float X;
        public float Y;

        public Vector2(float x, float y)
        {
            X = x;
            Y = y;
        }

        public static implicit operator Vector2(OpenTK.Vector2 v)
        {
            return new Vector2(v.X, v.Y);
        }
    }
}
