// Stand-in for Farseer Physics' Vertices: the point list of a polygon.
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Common
{
    public class Vertices : List<Vector2>
    {
        public Vertices(int capacity) : base(capacity)
        {
        }
    }
}
