/*
 * Wraps one Farseer physics world that steps itself on each update while not paused, and hands out
 * bodies that each carry one fixture. The constructor registers the instance with UpdateService,
 * which checks CanUpdate before calling Update; Dispose unregisters it and clears the world. Each
 * Create method builds a body in this world through BodyFactory and returns that body's first
 * fixture, and RemoveFixture takes the fixture out again by removing its body.
 */
using System;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;
using Kraken.Core.Interfaces;
using System.Linq;
using FarseerPhysics.Common;
using OpenTK;

namespace Kraken.Core.GameLogic.Physics
{
    public class PhysicsSystem : Object, IUpdateable
    {
        private readonly World _World;
        protected bool _Paused;
        public bool Paused { get { return _Paused; } set { _Paused = value; } }
        public World World { get { return _World; } }

        public PhysicsSystem()
        {
            _World = new World(new Microsoft.Xna.Framework.Vector2(0, 0.4f));
            UpdateService.RegisterUpdateableObject(this);
        }

        public virtual void Update(TimeSpan timeSinceUpdate)
        {
            // The world advances by the real elapsed seconds, so the simulation step follows the
            // frame time rather than a fixed interval.
            _World.Step((float)timeSinceUpdate.TotalSeconds);
        }

        public virtual bool CanUpdate()
        {
            return !_Paused;
        }

        public override void Dispose()
        {
            UpdateService.UnRegisterUpdateableObject(this);
            _World.Clear();
        }

        public Fixture CreateRectangle(Rect size, float density = 10.0f)
        {
            var body = BodyFactory.CreateRectangle(_World, size.Width, size.Height, density);
            body.Position = size.Center();

            return body.FixtureList[0];
        }

        public Fixture CreateRectangle(Vector2 size, Vector2 position, float density = 10f)
        {
            var body = BodyFactory.CreateRectangle(_World, size.X, size.Y, density);
            body.Position = position;

            return body.FixtureList[0];
        }

        public void RemoveFixture(Fixture f)
        {
            if (f != null)
            {
                // Removes the whole body that owns f from the world; a null fixture skips this,
                // and the null-conditional Dispose below ignores it too.
                _World.RemoveBody(f.Body);
            }
            f?.Dispose();
        }


        public Fixture CreateCircle(float radius, Vector2 position, float density = 1f)
        {
            var body =  BodyFactory.CreateCircle(_World, radius, density);
            body.SetTransform(position, 0);
            return body.FixtureList[0];
        }

        public Fixture CreateTriangle(Vector2 size, Vector2 position, float density = 1f)
        {
            // Vertices lie at half the size around the body origin and form a right triangle; for
            // example, size (2,4) gives corners (-1,-2), (1,2) and (-1,2).
            var sym = size * .5f;
            Vertices vertices = new Vertices(3)
            {
                new Vector2(-sym.X, -sym.Y),
                new Vector2(sym.X, sym.Y),
                new Vector2(-sym.X, sym.Y),
            };

            Fixture Body = BodyFactory.CreatePolygon(_World, vertices, density).FixtureList[0];
            Body.Body.Position = position;
            return Body;
        }

        public Fixture CreatePolygon(Vector2[] positionArray, float density = 10f)
        {
            Vertices v = new Vertices(positionArray.Length);
            // Converts each OpenTK vector to the XNA type Farseer uses; the body position is never
            // set here, so the points act as coordinates relative to the body origin.
            v.AddRange(positionArray.Select(p => (Microsoft.Xna.Framework.Vector2)p).ToArray());
            return BodyFactory.CreatePolygon(_World, v, density).FixtureList[0];
        }
    }
}
