/*
 * Catmull-Rom curve over an array of nodes, read from a package or passed in, with optional
 * looping. In an open spline the first and last nodes only steer the curve, so t runs from 0 to
 * MaxT across the inner nodes. Each segment's arc length is sampled into a node, and their sum
 * becomes TotalSplineLength. Any node position change marks the spline dirty; the next Update
 * recomputes the lengths and raises OnSplineRecalculation. The length lookups turn a distance into
 * a segment index plus fraction for GetSplinePoint.
 */
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using OpenTK;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Core.Common.Objects.Splines
{
    [ObjectTag("Spline")]
    public class Spline : CustomObject
    {
        private bool _IsDirty;
        
        public bool Looped { get; }
        public SplineNode[] Nodes { get; }
        /// <summary>
        /// Open splines exclude the two outer control nodes, so 5 nodes give 3 active nodes and a
        /// MaxT of 2.
        /// </summary>
        public int ActiveNodes => Nodes.Length - 2;
        public float MaxT => ActiveNodes - 1;
        public float TotalSplineLength { get; set; }

        public Action<Spline> OnSplineRecalculation;

        public Spline(ParsedPackage package) : base(package, true ,false)
        {
            Looped = GetValue<bool>("Looped");

            Nodes = GetAll<SplineNode>().ToArray();
            foreach (SplineNode node in Nodes)
            {
                node.OnPositionChanged += s => _IsDirty = true;
            }

            CalculateSplineLength();
        }

        public Spline(bool looped, List<SplineNode> nodes, string name = null) : base(name, true, false)
        {
            Looped = looped;
            Nodes = nodes.ToArray();
            foreach (SplineNode node in Nodes)
            {
                node.OnPositionChanged += s => _IsDirty = true;
            }

            CalculateSplineLength();
        }

        public Vector2 GetSplinePoint(float t)
        {
            t = Math.Max(t, 0.0f);
            // In the open case floor(t) is capped at ActiveNodes - 2. So t = MaxT evaluates the
            // last segment at a local t of 1, landing exactly on the last inner node.
            t = Math.Min(t, Looped ? Nodes.Length : MaxT);
            int p0, p1, p2, p3;
            if (!Looped)
            {
                p1 = Math.Min((int) Math.Floor(t), ActiveNodes - 2) + 1;
                p2 = p1 + 1;
                p3 = p2 + 1;
                p0 = p1 - 1;
            }
            else
            {
                p1 = (int) Math.Floor(t) % Nodes.Length;
                p2 = (p1 + 1) % Nodes.Length;
                p3 = (p2 + 1) % Nodes.Length;
                p0 = p1 >= 1 ? p1 - 1 : Nodes.Length - 1;
            }

            // Reduces t to the 0..1 position inside the segment that starts at p1.
            t = t - (Looped ? (int) t : p1 - 1);

            float tt = t * t;
            float ttt = tt * t;
            // Catmull-Rom basis weights for p0..p3. At local t 0 they reduce to p1, and at 1 they
            // reduce to p2.
            float q1 = -ttt + 2.0f * tt - t;
            float q2 = 3.0f * ttt - 5.0f * tt + 2.0f;
            float q3 = -3.0f * ttt + 4.0f * tt + t;
            float q4 = ttt - tt;
            float tx = 0.5f * (Nodes[p0].Position.X * q1 + Nodes[p1].Position.X * q2 + Nodes[p2].Position.X * q3 + Nodes[p3].Position.X * q4);
            float ty = 0.5f * (Nodes[p0].Position.Y * q1 + Nodes[p1].Position.Y * q2 + Nodes[p2].Position.Y * q3 + Nodes[p3].Position.Y * q4);
            return new Vector2(tx,ty);
        }

        public Vector2 GetSplineGradient(float t)
        {
            int p0, p1, p2, p3;
            if (!Looped)
            {
                p1 = (int) t + 1;
                p2 = p1 + 1;
                p3 = p2 + 1;
                p0 = p1 - 1;
            }
            else
            {
                p1 = (int) t;
                p2 = (p1 + 1) % Nodes.Length;
                p3 = (p2 + 1) % Nodes.Length;
                p0 = p1 >= 1 ? p1 - 1 : Nodes.Length - 1;
            }

            t = t - (int) t;

            float tt = t * t;
            // Derivatives of the point weights with respect to t. Unlike GetSplinePoint, t is not
            // clamped here.
            float q1 = -3.0f * tt + 4.0f * t - 1.0f;
            float q2 = 9.0f * tt - 10.0f * t;
            float q3 = -9.0f * tt + 8.0f * t + 1.0f;
            float q4 = 3.0f * tt - 2.0f * t;
            float tx = 0.5f * (Nodes[p0].Position.X * q1 + Nodes[p1].Position.X * q2 + Nodes[p2].Position.X * q3 + Nodes[p3].Position.X * q4);
            float ty = 0.5f * (Nodes[p0].Position.Y * q1 + Nodes[p1].Position.Y * q2 + Nodes[p2].Position.Y * q3 + Nodes[p3].Position.Y * q4);
            return new Vector2(tx,ty);
        }

        public float GetOrthoganalAngleAt(float t)
        {
            Vector2 gradient = GetSplineGradient(t);
            // Returns the gradient's angle with Y negated, so a gradient of (0, 1) gives -π/2.
            return (float)Math.Atan2(-gradient.Y, gradient.X);
        }

        public float CalculateSegementLength(int node, float stepAccuracy = 0.005f)
        {
            float arcLength = 0.0f;
            float step = stepAccuracy;

            Vector2 pointA = GetSplinePoint(node);
            float i = stepAccuracy;
            // Sums straight chords between samples taken every stepAccuracy of t, about 200 at the
            // default. An open spline stops once the sample reaches MaxT.
            while (i <= 1.0f)
            {
                float offset = node + i;
                if (!Looped && offset >= Nodes.Length - 3)
                {
                    break;
                }

                Vector2 pointB = GetSplinePoint(offset);
                Vector2 difference = pointB - pointA;
                float length = difference.Length;
                arcLength += length;
                pointA = pointB;
                i += step;
            }

            return arcLength;
        }

        public float CalculateSplineLength()
        {
            TotalSplineLength = 0;
            int from = Looped ? 0 : 1;
            int end = Looped ? 0 : 2;
            for (int i = from; i < Nodes.Length - end; i++)
            {
                // Each segment's length goes both into a node and into the total. Open splines
                // write segment i - 1 into node i, so 5 nodes fill Nodes[1] and Nodes[2].
                TotalSplineLength += Nodes[i].Length = CalculateSegementLength(Looped ? i : i-1);
            }

            return TotalSplineLength;
        }

        public float GetLocalNormalisedOffset(float p, out int nodeIndex)
        {
            int i = 0;

            //if not looped then we do not check the first and last spline node (for its length)
            while (i < Nodes.Length - (Looped ? 1 : 3) && p > Nodes[i].Length)
            {
                p -= Nodes[i].Length;
                i++;
            }

            // Open splines store segment k at Nodes[k + 1], so the index is shifted down by one.
            // With Nodes[0].Length 0, Nodes[1] 10, Nodes[2] 20 and p 15, the walk ends at i 2 with
            // p 5, giving index 1 and 0.25.
            nodeIndex = Looped ? i : (i > 0 ? i - 1 : 0);
            
            if (Math.Abs(p) < 0.001f)
            {
                return 0f;
            }

            // The cap keeps the fraction below 1, so the global offset stays inside segment
            // nodeIndex.
            return Math.Min(p / Nodes[i].Length ,0.999998f);
        }

        public float GetGlobalNormalisedOffset(float p)
        {
            float offset = GetLocalNormalisedOffset(p, out int nodeIndex);
            return nodeIndex + offset;
        }

        public override void Update(TimeSpan timeSinceUpdate)
        {
            if (!_IsDirty)
            {
                return;
            }

            _IsDirty = false;
            CalculateSplineLength();
            OnSplineRecalculation?.Invoke(this);
        }
    }
}
