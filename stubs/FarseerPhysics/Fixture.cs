// Stand-in for Farseer Physics' Fixture: a shape attached to a body (the stand-in keeps no shape).
using System;

namespace FarseerPhysics.Dynamics
{
    public class Fixture : IDisposable
    {
        internal Fixture(Body body)
        {
            Body = body;
            body.FixtureList.Add(this);
        }

        public Body Body { get; private set; }

        public void Dispose()
        {
            Body?.FixtureList.Remove(this);
            Body = null;
        }
    }
}
