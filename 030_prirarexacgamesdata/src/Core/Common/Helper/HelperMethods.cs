/*
 * Geometry helpers. ScaleBounds tweens a scale value and, on each update, reports a bounds
 * rectangle scaled around a fixed world point. AABB tests whether two axis-aligned rectangles
 * overlap.
 */
using System;
using Kraken.Core;
using Kraken.Core.Graphics.Glide;
using Kraken.Core.Layout;
using OpenTK;

namespace Core.Common.Helper
{
    public static class HelperMethods
    {
        private class BoundsInfo
        {
            public Vector4 TargetBounds { get; set; }
            public Vector2 WorldOrigin { get; set; }
            public float Scale { get; set; }
        }

        public static Tween ScaleBounds(Vector4 targetBounds, Vector2 worldOrigin, float startScale, float endScale, float time = 1f, Action<Vector4> boundsUpdate = null)
        {
            return ScaleBounds(Tweener.Global, targetBounds, worldOrigin, startScale, endScale, time, boundsUpdate);
        }

        public static Tween ScaleBounds(this Tweener tweener, Container targetBounds, Vector2 worldOrigin, float startScale, float endScale, float time = 1f, Action<Vector4> boundsUpdate = null)
        {
            return ScaleBounds(tweener, targetBounds.Bounds, worldOrigin, startScale, endScale, time, boundsUpdate);
        }

        public static Tween ScaleBounds(this Tweener tweener, Vector4 targetBounds, Vector2 worldOrigin, float startScale, float endScale, float time = 1f, Action<Vector4> boundsUpdate = null)
        {
            // Only Scale is tweened. The original bounds and origin stay fixed, so each frame is
            // computed from the same starting rectangle.
            var boundsInfo = new BoundsInfo { TargetBounds = targetBounds, WorldOrigin = worldOrigin, Scale = startScale };
            return tweener.Tween(boundsInfo, new { Scale = endScale }, time).OnUpdate(() =>
            {
                var t = boundsInfo.TargetBounds;
                var position = t.Xy;
                var size = t.Zw * boundsInfo.Scale;
                // Moving the corner by the origin offset times (1 - scale) keeps the origin in
                // place. Example: bounds (100,100,200,50), origin (200,125) and scale 0.5 give
                // size (100,25), offset (50,12.5) and position (150,112.5); the centre stays at
                // (200,125).
                var relativeOrigin = (boundsInfo.WorldOrigin - position) * (1f - boundsInfo.Scale);
                var finalPosition = position + relativeOrigin;

                boundsUpdate?.Invoke(new Vector4(finalPosition.X, finalPosition.Y, size.X, size.Y));
            });
        }
        /// <summary>
        /// Rectangles are given as a corner and a size. The comparisons are strict, so rectangles
        /// that only touch do not count: a at (0,0) with size 10 against b at (10,0) fails 10 &gt;
        /// 10.
        /// </summary>
        public static bool AABB(Vector2 aPos, Vector2 aSize, Vector2 bPos, Vector2 bSize)
        {
            return aPos.X < bPos.X + bSize.X &&
                   aPos.X + aSize.X > bPos.X &&
                   aPos.Y < bPos.Y + bSize.Y &&
                   aPos.Y + aSize.Y > bPos.Y;
        }

    }
}
