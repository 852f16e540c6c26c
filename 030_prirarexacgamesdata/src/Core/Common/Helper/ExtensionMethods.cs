/*
 * Extension helpers for scaling, tweening and geometry on game objects. SetWorldScaleOrigin takes
 * one world-space point and turns it into each object's own scale origin, recursing into list
 * containers and button sprites; for sprites it first repositions the sprite through UpdateOffset,
 * then stores the point relative to the sprite's new position. SetCenterScaleOrigin passes the
 * sprite's visual center into it, while Flash, TweenCollection and Rotate stand on their own.
 */
using System;
using System.Linq;
using Core.Interfaces.Core;
using Kraken.Core;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Glide;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Input;
using Kraken.Core.Layout;
using OpenTK;

namespace Core.Common.Helper
{
    public static class ExtensionMethods
    {
        public static void SetWorldScaleOrigin(this GameObject obj, Vector2 origin)
        {
            // Cases are tested top to bottom and the first matching type wins; an object matching
            // none is left unchanged.
            switch (obj)
            {
                case ScrollableList list:
                    // A list keeps no origin of its own; every dependent object of every container
                    // gets the same world point.
                    foreach (var container in list.Containers)
                    {
                        foreach (var child in container.GetAllDependents<GameObject>())
                        {
                            SetWorldScaleOrigin(child, origin);
                        }
                    }
                    break;
                case TextPrinter text:
                    var align = Vector2.Zero;

                    switch (text.HorizontalAlign)
                    {
                        case Sprite.HorizontalAlignment.CENTER:
                            align.X = text.Width / 2;
                            break;
                        case Sprite.HorizontalAlignment.RIGHT:
                            align.X = text.Width;
                            break;
                        default:
                            break;
                    }

                    switch (text.VerticalAlign)
                    {
                        case Sprite.VerticalAlignment.CENTER:
                            align.Y = text.Height / 2;
                            break;
                        case Sprite.VerticalAlignment.BOTTOM:
                            align.Y = text.Height;
                            break;
                        default:
                            break;
                    }

                    // Text position sits at its aligned anchor, so align moves it back to the
                    // top-left: a centered text 40 wide at (80,40) with origin (100,50) gets align
                    // (20,0) and ScaleOrigin (100,50) − (60,40) = (40,10).
                    text.ScaleOrigin = origin - (text.Position - align);
                    text.ContainerLocked = false;
                    break;
                case NinePatchSprite ninepatchSprite:
                    // Nine-patch and plain sprites take the same two steps: reposition from the
                    // origin first, then take the origin relative to the new Position.
                    ninepatchSprite.UpdateOffset(origin);
                    ninepatchSprite.ScaleOrigin = origin - ninepatchSprite.Position;
                    break;
                case Sprite sprite:
                    sprite.UpdateOffset(origin);
                    sprite.ScaleOrigin = origin - sprite.Position;
                    break;
                case Button button:
                    // Null slots among the button's sprites are skipped.
                    foreach (var buttonSprite in button.AllButtonSprites.Where(bs => (bs != null)))
                    {
                        SetWorldScaleOrigin(buttonSprite, origin);
                    }
                    break;
                // Any other object that implements IScaleOrigin handles the world point itself.
                case IScaleOrigin scaledObject:
                    scaledObject.SetWorldScaleOrigin(origin);
                    break;
                default:
                    break;
            }
        }

        public static void SetCenterScaleOrigin(this Sprite sprite)
        {
            // The offset is the full size toward the center on each axis and is halved below; a
            // centered axis stays zero, so LEFT/TOP with size 40×30 gives origin Position +
            // (20,15).
            var spriteOffset = new Vector2(0f, 0f);
            switch (sprite.VerticalAlign)
            {
                case Sprite.VerticalAlignment.TOP:
                    spriteOffset = new Vector2(spriteOffset.X, sprite.Size.Y);
                    break;

                case Sprite.VerticalAlignment.BOTTOM:
                    spriteOffset = new Vector2(spriteOffset.X, -sprite.Size.Y);
                    break;
            }
            switch (sprite.HorizontalAlign)
            {
                case Sprite.HorizontalAlignment.LEFT:
                    spriteOffset = new Vector2(sprite.Size.X, spriteOffset.Y);
                    break;

                case Sprite.HorizontalAlignment.RIGHT:
                    spriteOffset = new Vector2(-sprite.Size.X, spriteOffset.Y);
                    break;
            }
            sprite.SetWorldScaleOrigin(sprite.Position + (spriteOffset / 2));
        }

        /// <summary>
        /// Checks if the origin and current position of a sprite match, if not then attempt to match it
        /// </summary>
        public static void UpdateOffset(this Sprite sprite, Vector2 origin)
        {
            // A near-zero scale would divide by almost nothing below, so the sprite is left as it
            // is.
            if (Math.Abs(sprite.ScaleX) < 0.001 || Math.Abs(sprite.ScaleY) < 0.001)
                return;

            // New position = origin − (origin − Position) / scale: origin x 100, Position x 80 and
            // ScaleX 2 give 100 − 10 = 90.
            var temp = (origin - sprite.Position);
            var difference = new Vector2(temp.X / sprite.ScaleX, temp.Y / sprite.ScaleY);
            var correctPosition = origin - difference;

            // An anchored sprite stores the result as Offset from the anchor's absolute position
            // instead of writing Position.
            if (sprite.ParentAnchor != null)
                sprite.Offset = correctPosition - sprite.ParentAnchor.GetAbsolutePosition();
            else
                sprite.Position = correctPosition;
        }

        /// <summary>
        /// Checks if the origin and current position of a sprite match, if not then attempt to match it
        /// </summary>
        public static void UpdateOffsetFromScaleOrigin(this Sprite sprite, Vector2 origin)
        {
            // Same steps and result as UpdateOffset: the zero-scale guard, then origin − (origin −
            // Position) / scale, written as Offset or Position.
            if (Math.Abs(sprite.ScaleX) < 0.001 || Math.Abs(sprite.ScaleY) < 0.001)
                return;

            var temp = (origin - sprite.Position);
            var difference = new Vector2(temp.X / sprite.ScaleX, temp.Y / sprite.ScaleY);
            var correctPosition = origin - difference;

            if (sprite.ParentAnchor != null)
                sprite.Offset = correctPosition - sprite.ParentAnchor.GetAbsolutePosition();
            else
                sprite.Position = correctPosition;
        }

        public static Tween Flash(this Tween tween, float duration, float speed)
        {
            // The repeat count is duration divided by speed, truncated, so 2 s at 0.25 gives 8,
            // and a duration of zero or below passes −1; Reflect reverses each repeat, and each
            // repeat waits speed seconds.
            var count = duration > 0 ? (int)(duration / speed) : -1;

            return tween.Repeat(count).Reflect().RepeatDelay(speed);
        }

        public static Tween[] TweenCollection<T>(this Tweener tweener, System.Collections.Generic.IEnumerable<T> target, object values, float duration, float delay = 0, bool overwrite = true, Func<float, float> ease = null) where T : class
        {
            // The sequence is read once into an array; each target gets its own tween with the
            // same values, timing and ease, returned in the same order.
            var tweenTargets = target.ToArray();
            var tweens = new Tween[tweenTargets.Length];
            for (var i = 0; i < tweenTargets.Length; i++)
            {
                tweens[i] = tweener.Tween(tweenTargets[i], values, duration, delay, overwrite)
                    .Ease(ease);
            }
            return tweens;
        }

        public static Vector2 Rotate(this Vector2 vector2, float rotation)
        {
            // Rotation is in radians, as Math.Cos and Math.Sin take it: (1,0) turned by π/2 gives
            // about (0,1).
            var cos = (float)Math.Cos(rotation);
            var sin = (float)Math.Sin(rotation);

            return new Vector2((vector2.X * cos) - (vector2.Y * sin), (vector2.X * sin) + (vector2.Y * cos));
        }
    }
}
