// Stand-in for Farseer Physics' BodyFactory: makes a body in the world with one fixture (shape and density are not kept).
using FarseerPhysics.Common;
using FarseerPhysics.Dynamics;

namespace FarseerPhysics.Factories
{
    public static class BodyFactory
    {
        public static Body CreateRectangle(World world, float width, float height, float density)
        {
            return Create(world);
        }

        public static Body CreateCircle(World world, float radius, float density)
        {
            return Create(world);
        }

        public static Body CreatePolygon(World world, Vertices vertices, float density)
        {
            return Create(world);
        }

        private static Body Create(World world)
        {
            var body = new Body(world);
            new Fixture(body);
            return body;
        }
    }
}
