// Stand-in for Farseer Physics' FixtureFactory: attaches a polygon fixture to a body (shape and density are not kept).
using FarseerPhysics.Common;
using FarseerPhysics.Dynamics;

namespace FarseerPhysics.Factories
{
    public static class FixtureFactory
    {
        public static Fixture AttachPolygon(Vertices vertices, float density, Body body)
        {
            return new Fixture(body);
        }
    }
}
