/*
 * Builds an open Spline from a start, an end and a rule's interior nodes. The interior count is
 * clamped to at least 1, and the evenly spaced base rule is used when no rule is given.
 */
using OpenTK;
using System.Collections.Generic;

namespace Core.Common.Objects.Splines
{
    public class DynamicSpline
    {
        public static Spline Create(Vector2 startPosition, Vector2 endPosition, int nodeCount = 1, string splineName = null, DSplineRule rule = null)
        {
            if (rule == null)
            {
                rule = new DSplineRule();
            }

            if (nodeCount < 1)
            {
                nodeCount = 1;
            }

            Vector2 dir = (endPosition - startPosition);
            // The two outer nodes sit a quarter of the length-per-node beyond each end so the
            // curve runs through start and end. For example, (0,0) to (100,0) with one node gives
            // (-25,0), (0,0), (50,0), (100,0), (125,0).
            float lengthDividedNodes = (dir.Length / nodeCount) * 0.25f;
            List<SplineNode> nodes = new List<SplineNode>();
            Vector2 startMinusDir = startPosition - dir.Normalized() * lengthDividedNodes;
            nodes.Add(rule.CreateNode(startMinusDir));
            nodes.Add(rule.CreateNode(startPosition));
            nodes.AddRange(rule.GeneratePath(startPosition, endPosition, nodeCount));
            nodes.Add(rule.CreateNode(endPosition));
            Vector2 endPlusDir = endPosition + dir.Normalized() * lengthDividedNodes;
            nodes.Add(rule.CreateNode(endPlusDir));
            return new Spline(false, nodes, splineName);
        }
    }
}
