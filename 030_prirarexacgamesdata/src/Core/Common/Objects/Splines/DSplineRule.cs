/*
 * Base rule that places count points evenly between start and end, excluding both ends, and wraps
 * each point through the overridable CreateNode.
 */
using OpenTK;
using System.Collections.Generic;

namespace Core.Common.Objects.Splines
{
    public class DSplineRule
    {
        public virtual SplineNode CreateNode(Vector2 position)
        {
            return new SplineNode(position);
        }

        public virtual IEnumerable<SplineNode> GeneratePath(Vector2 startPosition, Vector2 endPosition, int count)
        {
            List<SplineNode> points = new List<SplineNode>();
            Vector2 dir = (endPosition - startPosition);
            Vector2 normalDir = dir.Normalized();
            float length = dir.Length;
            // count points split the line into count + 1 equal parts. Start (0,0), end (30,0) and
            // count 2 give (10,0) and (20,0); a count of 0 gives an empty list.
            int parts = count+ 1;
            float length2 = length / parts;
            for (int i = 0; i < count; i++)
            {
                float length3 = (i + 1) * length2;
                Vector2 p = startPosition + (normalDir * length3);
                points.Add(CreateNode(p));
            }

            return points;
        }
    }
}
