// Stand-in for Farseer Physics' World: holds the bodies and moves them under gravity (no collisions).
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Dynamics
{
    public class World
    {
        private readonly Vector2 _Gravity;
        internal readonly List<Body> _Bodies = new List<Body>();

        public World(Vector2 gravity)
        {
            _Gravity = gravity;
        }

        /// <summary>
        ///     Advances every body by dt seconds: gravity accelerates its linear velocity, which then moves it (Euler integration).
        /// </summary>
        public void Step(float dt)
        {
            foreach (var body in _Bodies)
            {
                body._LinearVelocity.X += _Gravity.X * dt;
                body._LinearVelocity.Y += _Gravity.Y * dt;
                body.Position = new Vector2(body.Position.X + body._LinearVelocity.X * dt, body.Position.Y + body._LinearVelocity.Y * dt);
            }
        }

        public void Clear()
        {
            _Bodies.Clear();
        }

        public void RemoveBody(Body body)
        {
            _Bodies.Remove(body);
        }
    }
}
