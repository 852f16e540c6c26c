// Stand-in for Farseer Physics' Body: a point with a position, a linear velocity and its fixtures.
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Dynamics
{
    public class Body
    {
        internal Vector2 _LinearVelocity;

        internal Body(World world)
        {
            world._Bodies.Add(this);
        }

        public Vector2 Position { get; set; }

        public List<Fixture> FixtureList { get; } = new List<Fixture>();

        /// <summary>
        ///     Places the body; the stand-in keeps no rotation.
        /// </summary>
        public void SetTransform(Vector2 position, float angle)
        {
            Position = position;
        }
    }
}
