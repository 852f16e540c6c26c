/*
 * Enlarges a rect around its center until its area reaches that of a minimum size, and returns
 * true; a rect already that large keeps its bounds and returns false.
 */
using System;
using Kraken.Core;
using OpenTK;

namespace Core.Common.Helper
{
    public static class RectExtensions
    {
        public static bool GetMinSize(this Rect rect, Vector2 size, out Rect newRect)
        {
            var rectArea = rect.Width * rect.Height;
            var minArea = size.X * size.Y;

            if (minArea <= rectArea)
            {
                newRect = rect;
                return false;
            }

            // Both sides grow by √(minArea/rectArea) and are then held to at least the given size:
            // 10×20 against 20×20 gives factor √2, width max(14.1, 20) = 20 and height 28.3, and
            // the rect moves 5 left and 4.1 up.
            var newWidth = Math.Max(rect.Width * (float) Math.Sqrt(minArea/rectArea), size.X);
            var newHeight = Math.Max(rect.Height*(float) Math.Sqrt(minArea/rectArea), size.Y);
            var deltaWidth = Math.Abs(rect.Width - newWidth);
            var deltaHeight = Math.Abs(rect.Height - newHeight);

            var newPos = new Vector2(rect.X - deltaWidth/2, rect.Y - deltaHeight/2);
            var newSize = new Vector2(newWidth, newHeight);

            newRect = new Rect(newPos, newSize);

            return true;
        }
    }
}
