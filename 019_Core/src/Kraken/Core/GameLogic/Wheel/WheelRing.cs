/*
 * Models one ring of a wheel as a single angle, _CurrentRotation, in radians. UpdateRotation
 * copies that angle to the background and to each segment, with the segments spaced evenly around
 * the ring, after every Update. StartSpin works out the target angle at which the chosen segment
 * is upright. The state machine then accelerates along a sigmoid curve, spins at a fixed speed for
 * _SpinDuration, keeps spinning until less than one turn is left, slows down in proportion to the
 * distance still to go, and snaps onto the target. It then lets the target segment animate before
 * reporting complete to the parent wheel through IsComplete.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Interfaces;
using Kraken.Core.Layout;
using Kraken.Core.Numbers;
using OpenTK;

namespace Kraken.Core.GameLogic.Wheel
{
    /// <inheritdoc cref="GameObject" />
    /// <summary>
    /// Each ring contains a number of WheelSegments, which determine which
    /// index is at the main location of the wheel. Based on the logic
    /// within the implementation of WheelRing, this can control the distribution of elements.
    /// 
    /// To allow the parent SegmentedWheel to check all rings are spinning, this is used as a
    /// container for the segments, and uses the "IsComplete" function to check when
    /// a ring is finished.
    /// </summary>
    /// <seealso cref="Kraken.Core.Interfaces.IAlphable" />
    /// <seealso cref="Kraken.Core.Interfaces.IScalable" />
    /// <seealso cref="Kraken.Core.Interfaces.IColourable" />
    public abstract class WheelRing : GameObject, IAlphable, IScalable, IColourable
    {
        /// <summary>
        /// Update calls an On hook for each state. When the hook returns true, the Post method
        /// moves to the next state. IDLE and COMPLETE have no exit here: StartSpin or Reset must
        /// change the state.
        /// </summary>
        protected enum RingState
        {
            IDLE,
            ONSTART,
            ACCEL,
            SPINNING,
            PREDECEL,
            DECEL,
            PRECOMPLETE,
            COMPLETE
        }

        /// <summary>
        /// Compared with _SigmoidTime, not with real time. That clock starts at -3 and runs 5 times
        /// faster than real time, so acceleration lasts (3 - (-3)) / 5 = 1.2 seconds.
        /// </summary>
        private const float DEFAULT_ACCEL_DURATION = 3f;

        /// <summary>
        ///     The default rotation velocity
        /// </summary>
        protected const float DEFAULT_VELOCITY = 11f;

        protected float _RotationVelocity;

        /// <summary>
        ///     The default spin duration
        /// </summary>
        protected readonly TimeSpan _DefaultSpinDuration = TimeSpan.FromSeconds(3);

        /// <summary>
        ///     How long to spin the wheel for
        /// </summary>
        protected TimeSpan _SpinDuration;

        /// <summary>
        ///     How far the ring has currently spun
        /// </summary>
        protected float _CurrentRotation;

        /// <summary>
        ///     The distance between a wheel segment and the center of the ring
        /// </summary>
        protected float _SegmentDistance;

        /// <summary>
        ///     The rotation needed to be set to in order to land on the desired
        ///     wheel segment.
        /// </summary>
        protected float _TargetRotation;

        /// <summary>
        ///     The target wheel segment
        /// </summary>
        protected WheelSegment _TargetSegment;

        /// <summary>
        ///     How long until advancing to the next part of the spin
        /// </summary>
        protected TimeSpan _TimeTilStateAdvance;

        /// <summary>
        ///     The wheel ID which this ring belongs to
        /// </summary>
        public int WheelId { get; set; }

        /// <summary>
        ///     The current rotational velocity
        /// </summary>
        protected float _CurrentVelocity;

        /// <summary>
        ///     List of segments attached to the ring
        /// </summary>
        protected List<WheelSegment> _Segments = new List<WheelSegment>();
        
        /// <summary>
        /// Returns the ring's own list, so changes made by a caller change the segments this ring
        /// rotates and indexes.
        /// </summary>
        public List<WheelSegment> Segments => _Segments;

        /// <summary>
        ///     The ring BG
        /// </summary>
        protected readonly Sprite _Background;

        /// <summary>
        /// Null until StartSpin is first called.
        /// </summary>
        public WheelSegment TargetSegment => _TargetSegment;

        protected RingState _CurrentState;

        /// <summary>
        /// Input to Equations.CalculateSigmoidPosition while accelerating. It is not real elapsed
        /// time: see PostStart and OnAccel.
        /// </summary>
        protected TimeSpan _SigmoidTime;

        /// <summary>
        /// The background is not set here; only the base object and the segments get the new
        /// visibility.
        /// </summary>
        public override bool Visible
        {
            get => base.Visible;
            set
            {
                base.Visible = value;

                if (_Segments == null)
                    return;

                foreach (var s in _Segments)
                    s.Visible = value;
            }
        }

        public override Anchor ParentAnchor
        {
            get => base.ParentAnchor;
            set
            {
                base.ParentAnchor = value;

                // Returns early, so the segments are skipped as well while the background is
                // missing.
                if (_Background == null)
                    return;

                _Background.ParentAnchor = value;

                foreach (var s in _Segments)
                    s.ParentAnchor = value;
            }
        }

        /// <summary>
        /// Expected to fill _Segments. The list already exists because field initializers run
        /// before this constructor's body. Because the base constructor calls this method, a
        /// subclass's own constructor body has not run yet.
        /// </summary>
        protected abstract void CreateSegments(int numSegments, Anchor parentAnchor);

        protected abstract void OnIdle(TimeSpan timeSinceUpdate);

        protected abstract Sprite CreateBackground();

        /// <summary>
        /// The background is created before ParentAnchor is assigned, because that setter skips
        /// everything while the background is null. CreateSegments runs before the anchor
        /// assignment, so the new segments also get the anchor.
        /// </summary>
        protected WheelRing(int wheelId, int segmentDistance, int numSegments, Anchor parentAnchor) : base(true, false)
        {
            WheelId = wheelId;
            _Background = CreateBackground();
            AddSprite(_Background);

            _SegmentDistance = segmentDistance;

            _SpinDuration = _DefaultSpinDuration;

            CreateSegments(numSegments, parentAnchor);

            ParentAnchor = parentAnchor;

            _CurrentVelocity = 0;
            _CurrentState = RingState.IDLE;
        }

        /// <inheritdoc />
        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            switch (_CurrentState)
            {
                case RingState.IDLE:
                    OnIdle(timeSinceLastUpdate);
                    break;
                case RingState.ONSTART:
                    if (OnStart(timeSinceLastUpdate))
                        PostStart();
                    break;
                case RingState.ACCEL:
                    if (OnAccel(timeSinceLastUpdate))
                        PostAccel();
                    break;
                case RingState.SPINNING:
                    if (OnSpinning(timeSinceLastUpdate))
                        PostSpinning();
                    break;
                case RingState.PREDECEL:
                    if (OnPreDecel(timeSinceLastUpdate))
                        PostPreDecel();
                    break;
                case RingState.DECEL:
                    if (OnDecel(timeSinceLastUpdate))
                        PostDecel();
                    break;
                case RingState.PRECOMPLETE:
                    if (OnPreComplete(timeSinceLastUpdate))
                        PostPreComplete();
                    break;
                case RingState.COMPLETE:
                    OnComplete(timeSinceLastUpdate);
                    break;
            }

            // Runs in every state, including IDLE and COMPLETE, so any change OnIdle makes to
            // _CurrentRotation is drawn on the same frame.
            UpdateRotation();
        }

        /// <summary>
        ///     Starts the spin, ending at the specified wheel segment
        /// </summary>
        /// <param name="segmentId"></param>
        /// <exception cref="ArgumentOutOfRangeException"></exception>
        public virtual void StartSpin(int segmentId)
        {
            // Without segments there is no target angle to work out. An index out of range fails
            // at the list indexer below, leaving the state unchanged.
            if (_Segments.Count <= 0)
                throw new ArgumentOutOfRangeException(nameof(_Segments),
                    "No segments have been created for the wheel!");

            // The remainder keeps the sign of the dividend, so the angle ends up strictly between
            // -2π and 2π and the loop below runs only a few times.
            _CurrentRotation %= MathHelper.TwoPi;

            // Segment i is drawn at rotation plus i times segmentSize, so it lands at angle 0 (mod
            // 2π) when the rotation equals -i times segmentSize. With 8 segments, segmentSize is
            // about 0.785 and segment 3 needs -2.356. From a current angle of 1.0 the loop adds
            // one turn, giving 3.927, the first matching angle at or ahead of the current one.
            var segmentSize = 1f / _Segments.Count * MathHelper.TwoPi;
            _TargetRotation = -segmentSize * segmentId;
            _TargetSegment = _Segments[segmentId];

            while (_TargetRotation < _CurrentRotation)
                _TargetRotation += MathHelper.TwoPi;

            _CurrentState = RingState.ONSTART;
        }

        public virtual void Reset()
        {
            // The angle and target are kept and StopAnimating is not called, so the ring stays
            // where it is. The next StartSpin measures from that angle.
            _CurrentState = RingState.IDLE;
            _CurrentVelocity = 0;
        }

        public virtual void UpdateRotation()
        {
            _Background.Rotation = _CurrentRotation;

            if (_Segments.Count <= 0)
                return;

            // Example: with 4 segments at a rotation of 0.5, segment 2 is drawn at 0.5 + π.
            for (var i = 0; i < _Segments.Count; i++)
                _Segments[i].Rotation = _CurrentRotation + i / (float) _Segments.Count * MathHelper.TwoPi;
        }

        public virtual bool IsComplete()
        {
            // IDLE counts, so a ring that has never been started reports complete to
            // SegmentedWheel.
            return _CurrentState == RingState.IDLE || _CurrentState == RingState.COMPLETE;
        }

        /// <inheritdoc />
        public override void Dispose()
        {
            base.Dispose();
            foreach (var segment in _Segments)
                segment.Dispose();
            _Segments.Clear();
        }

        protected virtual bool OnStart(TimeSpan timeSinceUpdate)
        {
            // Returns true at once, so the ring moves to ACCEL on the first update. An override
            // can return false to hold the ring in ONSTART.
            return true;
        }

        protected virtual void PostStart()
        {
            _CurrentState = RingState.ACCEL;

            // The sigmoid input starts 3 curve-seconds before the curve's midpoint and runs until
            // +3 (DEFAULT_ACCEL_DURATION).
            _SigmoidTime = TimeSpan.FromSeconds(-3);
        }

        protected virtual bool OnAccel(TimeSpan timeSinceUpdate)
        {
            // Multiplying by 5 squeezes the 6 curve-seconds into 1.2 real seconds. The rotation
            // below still uses real time.
            _SigmoidTime += TimeSpan.FromSeconds(timeSinceUpdate.TotalSeconds * 5);

            var delta = Equations.CalculateSigmoidPosition(_SigmoidTime);

            // Math.Max means the velocity never drops while accelerating. A ring that is already
            // moving keeps its speed until the curve overtakes it.
            _CurrentVelocity = Math.Max(_CurrentVelocity, delta * DEFAULT_VELOCITY);

            _CurrentRotation += _CurrentVelocity * (float) timeSinceUpdate.TotalSeconds;

            return _SigmoidTime >= TimeSpan.FromSeconds(DEFAULT_ACCEL_DURATION);
        }

        protected virtual void PostAccel()
        {
            _CurrentState = RingState.SPINNING;
            // From here on this field counts elapsed time upward, from zero to _SpinDuration.
            _TimeTilStateAdvance = TimeSpan.Zero;
        }

        protected virtual bool OnSpinning(TimeSpan timeSinceUpdate)
        {
            // Fixed speed. At 11 rad/s for the default 3 seconds the ring turns about 33 radians,
            // a little over 5 turns.
            _CurrentRotation += _CurrentVelocity * (float) timeSinceUpdate.TotalSeconds;

            _TimeTilStateAdvance += timeSinceUpdate;

            return _TimeTilStateAdvance >= _SpinDuration;
        }

        protected virtual void PostSpinning()
        {
            // The current angle is wrapped back into one turn, and the target is pushed one turn
            // further ahead. PREDECEL then decides when the slowdown begins.
            _CurrentRotation %= MathHelper.TwoPi;
            _TargetRotation += MathHelper.TwoPi;

            _CurrentState = RingState.PREDECEL;
        }

        protected virtual bool OnPreDecel(TimeSpan timeSinceUpdate)
        {
            _CurrentRotation += _CurrentVelocity * (float) timeSinceUpdate.TotalSeconds;

            // The literal equals 2π. The ring keeps full speed until less than one turn remains,
            // so DECEL always starts within one revolution of the target.
            return _TargetRotation - _CurrentRotation < 6.2831853071795862;
        }

        protected virtual void PostPreDecel()
        {
            _CurrentState = RingState.DECEL;
        }

        protected virtual bool OnDecel(TimeSpan timeSinceUpdate)
        {
            // The speed is twice the remaining angle, bounded by 0.15 and the top speed, which
            // stays in _CurrentVelocity during this phase. With 3 radians left the raw speed is 6
            // rad/s. With 0.05 left it is 0.1, which is raised to 0.15, so the ring reaches the
            // 0.001 finishing gap in finite time instead of creeping toward it.
            var velocity = (_TargetRotation - _CurrentRotation) * 2.0f;

            velocity = UsefulThings.Clamp(velocity, 0.15f, _CurrentVelocity);

            _CurrentRotation += velocity * (float) timeSinceUpdate.TotalSeconds;

            return _TargetRotation - _CurrentRotation < 0.001f;
        }

        protected virtual void PostDecel()
        {
            // Snapping to the target removes the leftover gap of under 0.001. Zeroing the velocity
            // lets the next OnAccel start from the curve's value.
            _CurrentRotation = _TargetRotation;
            _CurrentVelocity = 0;

            // PRECOMPLETE waits for this animation. The base WheelSegment.AnimComplete returns
            // true at once, so without an override the ring moves on next update.
            _TargetSegment.StartAnimating();

            _CurrentState = RingState.PRECOMPLETE;
        }

        protected virtual bool OnPreComplete(TimeSpan timeSinceUpdate)
        {
            return _TargetSegment.AnimComplete();
        }

        protected virtual void PostPreComplete()
        {
            // From here IsComplete returns true, and the parent wheel's OnSpin can finish once
            // every ring gets here.
            _CurrentState = RingState.COMPLETE;

            _TargetSegment.StopAnimating();
        }

        /// <summary>
        /// Does nothing by default. The ring stays in COMPLETE until StartSpin or Reset.
        /// </summary>
        protected virtual void OnComplete(TimeSpan timeSinceUpdate)
        {
        }

        public virtual float Alpha
        {
            get => _Alpha;
            set
            {
                _Alpha = value;

                // When the background is missing the setter returns early, so the segments keep
                // their old alpha. The stored value is still returned by the getter.
                if (_Background != null)
                    _Background.Alpha = value;
                else
                    return;

                if (_Segments == null)
                    return;

                foreach (var s in _Segments)
                    s.Alpha = value;
            }
        }

        public virtual float Scale
        {
            // Write-only. It goes through ScaleX and ScaleY so that both axes reach the background
            // and the segments.
            set
            {
                ScaleX = value;
                ScaleY = value;
            }
        }

        public virtual float ScaleX
        {
            get => _Scale.X;
            set
            {
                _Scale.X = value;

                if (_Background != null)
                    _Background.ScaleX = value;
                else
                    return;

                if (_Segments == null)
                    return;

                foreach (var s in _Segments)
                    s.ScaleX = value;
            }
        }

        public virtual float ScaleY
        {
            get => _Scale.Y;
            set
            {
                _Scale.Y = value;

                if (_Background != null)
                    _Background.ScaleY = value;
                else
                    return;

                if (_Segments == null)
                    return;

                foreach (var s in _Segments)
                    s.ScaleY = value;
            }
        }

        public virtual Colour Colour
        {
            get => _Colour;
            set
            {
                _Colour = value;

                if (_Background != null)
                    _Background.Colour = value;
                else
                    return;

                if (_Segments == null)
                    return;

                foreach (var s in _Segments)
                    s.Colour = value;
            }
        }

        protected Vector2 _Scale = Vector2.One;
        protected float _Alpha = 1f;
        protected Colour _Colour = Colour.White;

        /// <summary>
        /// Unlike Alpha, the offset setters pass the value to the segments even when the background
        /// is null. Each WheelSegment adds its own centre offset to the value, placing its sprite
        /// segmentDistance above the shared point.
        /// </summary>
        public override Vector2 Offset
        {
            get => base.Offset;
            set
            {
                base.Offset = value;

                if (_Background != null)
                    _Background.Offset = value;

                if (_Segments != null)
                    foreach (var segment in _Segments)
                        segment.Offset = value;
            }
        }

        public override float XOffset
        {
            get => base.XOffset;
            set
            {
                base.XOffset = value;

                if (_Background != null)
                    _Background.XOffset = value;

                if (_Segments != null)
                    foreach (var segment in _Segments)
                        segment.XOffset = value;
            }
        }

        public override float YOffset
        {
            get => base.YOffset;
            set
            {
                base.YOffset = value;

                if (_Background != null)
                    _Background.YOffset = value;

                if (_Segments != null)
                    foreach (var segment in _Segments)
                        segment.YOffset = value;
            }
        }

        /// <summary>
        /// This object's own sprites get both the bounds and the clip flag. The segments get only
        /// the bounds through WheelSegment.SetClipper.
        /// </summary>
        public void SetClipper(Vector4 clipBounds, bool clip)
        {
            foreach (var s in GetSprites())
            {
                s.SetClipperBounds(clipBounds);
                s.SetClipperState(clip);
            }

            foreach (var segment in _Segments)
                segment.SetClipper(clipBounds);
        }

        public override void SetInvisibleOverride(bool invisibleOverride)
        {
            // Passes the override to every segment so that they hide and show together with the
            // ring.
            base.SetInvisibleOverride(invisibleOverride);
            foreach (var wheelSegment in _Segments)
                wheelSegment.SetInvisibleOverride(invisibleOverride);
        }
    }
}
