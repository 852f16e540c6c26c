/*
 * Generates the interior nodes of a path as points spaced evenly along the straight line from
 * start to end. Each point is pushed sideways by a random distance up to the swing amount, with a
 * random sign.
 */
using OpenTK;
using System;
using System.Collections.Generic;

namespace Core.Common.Objects.Splines
{
    public class ClockDSplineRule : DSplineRule
    {
        private static readonly Random _Random = new Random(Environment.TickCount);
        private float _SwingAmount;

        public ClockDSplineRule(float swing)
        {
            _SwingAmount = swing;
        }

        public override IEnumerable<SplineNode> GeneratePath(Vector2 startPosition, Vector2 endPosition, int count)
        {
            List<SplineNode> points = new List<SplineNode>();
            Vector2 length = endPosition - startPosition;
            float totalLength = length.Length;
            Vector2 stepDirection = length.Normalized();
            int parts = count + 1;
            float sectionLength = totalLength / parts;
            for (int i = 0; i < count; i++)
            {
                float sectionAmount = (i+1) * sectionLength;
                Vector2 point = startPosition + (stepDirection * sectionAmount);

                float offset = (float) _Random.NextDouble() * _SwingAmount;
                // Next(100) returns 0 to 99, so the offset stays positive for 49 of the 100 values
                // and turns negative for the rest.
                offset *= _Random.Next(100) > 50 ? 1 : -1;
                // The push direction is built from the point's own coordinates, not from the line
                // direction. When X grows along the line it is (y, -x), which is perpendicular to
                // the vector from the origin to the point.
                Vector2 direction = new Vector2(point.Y, length.X < 0 ? point.X : -point.X);
                direction = direction.Normalized();
                direction *= offset;
                point += direction;

                points.Add(CreateNode(point));
            }

            return points;
        }
    }
}
