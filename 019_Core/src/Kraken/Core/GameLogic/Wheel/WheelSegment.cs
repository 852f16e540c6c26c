using System;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Interfaces;
using Kraken.Core.Layout;
using OpenTK;

namespace Kraken.Core.GameLogic.Wheel
{
    /// <inheritdoc cref="GameObject" />
    /// <summary>
    /// A wheel segment holds a sprite which animates when the wheel lands on a segment
    /// </summary>
    /// <seealso cref="Kraken.Core.Interfaces.IAlphable" />
    /// <seealso cref="Kraken.Core.Interfaces.IScalable" />
    /// <seealso cref="Kraken.Core.Interfaces.IColourable" />
    public class WheelSegment : GameObject, IRotatable, IAlphable, IScalable, IColourable
    {
        /// <summary>
        ///     The sprite to animate
        /// </summary>
        protected readonly Sprite _Sprite;

        /// <summary>
        ///     The wheel segment center offset
        /// </summary>
        protected Vector2 _CenterOffset;

        /// <summary>
        /// _Sprite is assigned before ParentAnchor and Offset are set, because their setters return
        /// early while it is null. _CenterOffset must be set before Offset = Vector2.Zero. That
        /// assignment is what first places the sprite segmentDistance above the anchor, on the
        /// negative Y side.
        /// </summary>
        public WheelSegment(Sprite sprite, Anchor parentAnchor, float segmentDistance) : base(true, false)
        {
            _Sprite = sprite;
            AddSprite(_Sprite);

            ParentAnchor = parentAnchor;

            _CenterOffset = new Vector2(0, -segmentDistance);
            Offset = Vector2.Zero;
        }

        /// <inheritdoc />
        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }

        /// <summary>
        ///     Starts the animating.
        /// </summary>
        public virtual void StartAnimating()
        {
        }

        /// <summary>
        ///     Gets whether or not the animation is complete
        /// </summary>
        /// <returns></returns>
        public virtual bool AnimComplete()
        {
            // Default for segments with no animation: it reports done at once, so a ring in
            // PRECOMPLETE moves on at its next update. Subclasses with an animation override this.
            return true;
        }

        /// <summary>
        ///     Stops the animating.
        /// </summary>
        public virtual void StopAnimating()
        {
        }

        public virtual void Rotate(float rotation)
        {
            _Sprite.Rotate(rotation);
        }

        /// <summary>
        ///     The rotation of the segment
        /// </summary>
        public virtual float Rotation
        {
            // Reads and writes the sprite directly. WheelRing.UpdateRotation overwrites this value
            // every update with the ring rotation plus this segment's share of the circle.
            get => _Sprite.Rotation;
            set { _Sprite.Rotation = value; }
        }

        /// <inheritdoc />
        public override Anchor ParentAnchor
        {
            get => base.ParentAnchor;
            set
            {
                base.ParentAnchor = value;

                if (_Sprite == null)
                    return;

                _Sprite.ParentAnchor = value;
            }
        }

        /// <inheritdoc />
        public override Vector2 Offset
        {
            get => base.Offset;
            set
            {
                base.Offset = value;
                
                if (_Sprite == null)
                    return;

                // The base keeps the offset without the centre shift, and only the sprite is
                // shifted. With segmentDistance 200 and Offset (10, 0), the sprite goes to (10,
                // -200).
                _Sprite.Offset = value + _CenterOffset;
            }
        }

        /// <inheritdoc />
        public override float XOffset
        {
            get => base.XOffset + _CenterOffset.X;
            set
            {
                base.XOffset = value;

                if (_Sprite == null)
                    return;

                _Sprite.XOffset = value + _CenterOffset.X;
            }
        }

        /// <inheritdoc />
        public override float YOffset
        {
            get => base.YOffset;
            set
            {
                base.YOffset = value;

                if (_Sprite == null)
                    return;

                _Sprite.YOffset = value + _CenterOffset.Y;
            }
        }

        /// <summary>
        ///     Sets the alpha of the sprite
        /// </summary>
        /// <value>
        ///     The alpha.
        /// </value>
        public virtual float Alpha
        {
            get => _Alpha;
            set
            {
                _Alpha = value;
                if (_Sprite == null)
                    return;

                _Sprite.Alpha = value;
            }
        }

        /// <summary>
        ///     Sets the scale of the sprite
        /// </summary>
        /// <value>
        ///     The scale.
        /// </value>
        public virtual float Scale
        {
            set
            {
                ScaleX = value;
                ScaleY = value;
            }
        }

        /// <summary>
        ///     Sets the width scale of the sprite
        /// </summary>
        /// <value>
        ///     The scale.
        /// </value>
        public virtual float ScaleX
        {
            get => _Scale.X;
            set
            {
                _Scale.X = value;

                if (_Sprite == null)
                    return;

                _Sprite.ScaleX = value;
            }
        }

        /// <summary>
        ///     Sets the height scale of the sprite
        /// </summary>
        /// <value>
        ///     The scale.
        /// </value>
        public virtual float ScaleY
        {
            get => _Scale.Y;
            set
            {
                _Scale.Y = value;

                if (_Sprite == null)
                    return;

                _Sprite.ScaleY = value;
            }
        }

        /// <summary>
        ///     Sets the colour of the sprite
        /// </summary>
        /// <value>
        ///     The colour.
        /// </value>
        public virtual Colour Colour
        {
            get => _Colour;
            set
            {
                _Colour = value;
                if (_Sprite == null)
                    return;

                _Sprite.Colour = value;
            }
        }

        protected Vector2 _Scale = Vector2.One;
        protected float _Alpha = 1f;
        protected Colour _Colour = Colour.White;

        /// <summary>
        /// Sets the clipper for the segment.
        /// </summary>
        /// <param name="clipperBounds">The clipper bounds.</param>
        public virtual void SetClipper(Vector4 clipperBounds)
        {
            // Only the bounds are set here; whether clipping is switched on is left as the sprite
            // already has it.
            _Sprite.ClipperBounds = clipperBounds;
        }
    }
}
