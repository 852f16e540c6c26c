/*
 * Runs a wheel made of several WheelRing objects through one spin cycle. StartSpin moves the wheel
 * out of IDLE, and Update then calls one hook per state; a hook returning true calls the matching
 * Post method, which moves to the next state. The base PostSpinStart starts the ring at
 * _CurrentWheel on the index that GetSpinResult returns, and SPINNING lasts until every ring's
 * IsComplete is true. Subclasses supply the overlay, the rings, the idle behaviour and the spin
 * results. The anchor, offset, alpha, scale, colour and visibility setters pass their value on to
 * the overlay and each ring, so all parts move and fade together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Interfaces;
using Kraken.Core.Layout;
using OpenTK;

namespace Kraken.Core.GameLogic.Wheel
{
    /// <inheritdoc cref="GameObject" />
    /// <summary>
    ///     Segmented wheel which display multiple concentric rings which spin indepenenet
    ///     of each other.
    /// </summary>
    /// <seealso cref="T:Kraken.Core.Interfaces.IAlphable" />
    /// <seealso cref="T:Kraken.Core.Interfaces.IScalable" />
    /// <seealso cref="T:Kraken.Core.Interfaces.IColourable" />
    public abstract class SegmentedWheel : GameObject, IAlphable, IScalable, IColourable
    {
        /// <summary>
        /// The states of one spin cycle. Update leaves a state only when its hook returns true,
        /// giving IDLE, then SPINSTART (after StartSpin), SPINNING, SPINEND, FINISHED and back to
        /// IDLE.
        /// </summary>
        public enum WheelState
        {
            IDLE,
            SPINSTART,
            SPINNING,
            SPINEND,
            FINISHED
        }

        protected WheelState _CurrentState;
        /// <summary>
        /// Index into _Rings of the ring that PostSpinStart starts. StartSpin sets it back to 0 at
        /// the start of every spin.
        /// </summary>
        protected int _CurrentWheel;
        protected readonly List<WheelRing> _Rings;
        protected int _NumRings;
        protected Sprite _Overlay;

        /// <summary>
        /// The constructor calls this and CreateRings before a derived constructor's body runs, so
        /// an override cannot use fields that the body sets.
        /// </summary>
        protected abstract Sprite CreateOverlay();

        protected abstract void OnIdle(TimeSpan timeSinceUpdate);

        /// <summary>
        /// Must not return null: the constructor's ParentAnchor assignment loops over the list
        /// straight away.
        /// </summary>
        protected abstract List<WheelRing> CreateRings();

        /// <summary>
        /// Returns the segment index that the given ring should stop on. It is passed to
        /// WheelRing.StartSpin, and the list indexer there throws if the index is outside the
        /// ring's segments.
        /// </summary>
        protected abstract int GetSpinResult(int wheelId);

        public override Anchor ParentAnchor
        {
            get => base.ParentAnchor;
            set
            {
                base.ParentAnchor = value;

                // This setter throws when the overlay is missing, while the Offset setter returns
                // without a word in the same case.
                if (_Overlay == null)
                    throw new NullReferenceException("Overlay is null - make sure Init is called");

                _Overlay.ParentAnchor = value;

                foreach (var ring in _Rings)
                    ring.ParentAnchor = value;
            }
        }

        public override Vector2 Offset
        {
            get => base.Offset;
            set
            {
                base.Offset = value;

                // With no overlay the setter returns early, so the rings keep their old offset and
                // only the base object gets the new value.
                if (_Overlay != null)
                    _Overlay.Offset = value;
                else
                    return;

                if (_Rings != null)
                    foreach (var ring in _Rings)
                        ring.Offset = value;
            }
        }

        public override float XOffset
        {
            get => base.XOffset;
            set
            {
                base.XOffset = value;

                if (_Overlay == null)
                    throw new NullReferenceException("Overlay is null - make sure Init is called");

                _Overlay.XOffset = value;

                if (_Rings != null)
                    foreach (var ring in _Rings)
                        ring.XOffset = value;
            }
        }

        public override float YOffset
        {
            get => base.YOffset;
            set
            {
                base.YOffset = value;

                if (_Overlay == null)
                    throw new NullReferenceException("Overlay is null - make sure Init is called");

                _Overlay.YOffset = value;

                if (_Rings != null)
                    foreach (var ring in _Rings)
                        ring.YOffset = value;
            }
        }

        protected Vector2 _Scale = Vector2.One;
        protected float _Alpha = 1f;
        protected Colour _Colour = Colour.White;

        /// <summary>
        /// The order matters. The overlay comes first because the ParentAnchor setter throws
        /// without it. The rings come next because that setter loops over them. The anchor
        /// assignment then reaches the overlay and every ring.
        /// </summary>
        protected SegmentedWheel(Anchor centerAnchor) : base(true, false)
        {
            _Overlay = CreateOverlay();
            AddSprite(_Overlay);

            _Rings = CreateRings();

            ParentAnchor = centerAnchor;

            _CurrentState = WheelState.IDLE;
            _CurrentWheel = 0;
        }

        /// <inheritdoc />
        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            // Only IDLE has no way out inside Update: it calls OnIdle on every frame until
            // StartSpin or a subclass changes _CurrentState.
            switch (_CurrentState)
            {
                case WheelState.IDLE:
                    OnIdle(timeSinceLastUpdate);
                    break;
                case WheelState.SPINSTART:
                    if (OnSpinStart(timeSinceLastUpdate))
                        PostSpinStart();
                    break;
                case WheelState.SPINNING:
                    if (OnSpin(timeSinceLastUpdate))
                        OnSpinComplete();
                    break;
                case WheelState.SPINEND:
                    if (OnSpinEnd(timeSinceLastUpdate))
                        PostSpinEnd();
                    break;
                case WheelState.FINISHED:
                    if (OnFinish(timeSinceLastUpdate))
                        FinishComplete();
                    break;
            }
        }

        /// <inheritdoc />
        public override void Dispose()
        {
            base.Dispose();
            // Once the overlay is null, setting ParentAnchor, XOffset or YOffset throws, while
            // Offset, Alpha, ScaleX, ScaleY and Colour store their value and return early.
            _Overlay = null;

            foreach (var ring in _Rings)
                ring.Dispose();
            _Rings.Clear();
        }

        public virtual void StartSpin()
        {
            // A call made during SPINSTART or SPINNING is ignored. From SPINEND or FINISHED the
            // wheel jumps back to SPINSTART and skips the rest of the current cycle.
            if (_CurrentState == WheelState.SPINSTART || _CurrentState == WheelState.SPINNING)
                return;

            _CurrentState = WheelState.SPINSTART;

            _CurrentWheel = 0;
        }

        public virtual bool IsComplete()
        {
            // IDLE counts as complete, so this is true before the first spin and right after
            // Reset.
            return _CurrentState == WheelState.FINISHED || _CurrentState == WheelState.IDLE;
        }

        public virtual void Reset()
        {
            // Forces IDLE from any phase. Each ring's Reset sets its velocity to zero but keeps
            // its angle, so the next spin starts from where the ring stopped.
            _CurrentState = WheelState.IDLE;

            foreach (var ring in _Rings)
                ring.Reset();
        }

        protected virtual bool OnSpinStart(TimeSpan timeSinceUpdate)
        {
            return true;
        }

        protected virtual void PostSpinStart()
        {
            _CurrentState = WheelState.SPINNING;

            // Only one ring is started here; the others stay in whatever state they are in.
            _Rings[_CurrentWheel].StartSpin(GetSpinResult(_CurrentWheel));
        }

        protected virtual bool OnSpin(TimeSpan timeSinceUpdate)
        {
            // All returns true for an empty list, and IDLE rings count as complete, so rings that
            // were never started do not hold the wheel in SPINNING.
            return _Rings.All(s => s.IsComplete());
        }

        protected virtual void OnSpinComplete()
        {
            _CurrentState = WheelState.SPINEND;
        }

        protected virtual bool OnSpinEnd(TimeSpan timeSinceUpdate)
        {
            return true;
        }

        protected virtual void PostSpinEnd()
        {
            _CurrentState = WheelState.FINISHED;
        }

        protected virtual bool OnFinish(TimeSpan timeSinceUpdate)
        {
            return true;
        }

        protected virtual void FinishComplete()
        {
            _CurrentState = WheelState.IDLE;
        }

        public virtual float Alpha
        {
            get => _Alpha;
            set
            {
                // The value is stored before the null check, so the getter returns it even when it
                // could not be passed on.
                _Alpha = value;

                if (_Overlay != null)
                    _Overlay.Alpha = value;
                else
                    return;

                if (_Rings != null)
                    foreach (var ring in _Rings)
                        ring.Alpha = value;
            }
        }

        /// <summary>
        /// Write-only. It goes through ScaleX and ScaleY so that each axis reaches the overlay and
        /// the rings.
        /// </summary>
        public virtual float Scale
        {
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

                if (_Overlay != null)
                    _Overlay.ScaleX = value;
                else
                    return;

                if (_Rings != null)
                    foreach (var ring in _Rings)
                        ring.ScaleX = value;
            }
        }

        public virtual float ScaleY
        {
            get => _Scale.Y;
            set
            {
                _Scale.Y = value;

                if (_Overlay != null)
                    _Overlay.ScaleY = value;
                else
                    return;

                if (_Rings != null)
                    foreach (var ring in _Rings)
                        ring.ScaleY = value;
            }
        }

        public virtual Colour Colour
        {
            get => _Colour;
            set
            {
                _Colour = value;

                if (_Overlay != null)
                    _Overlay.Colour = value;
                else
                    return;

                if (_Rings != null)
                    foreach (var ring in _Rings)
                        ring.Colour = value;
            }
        }

        public override bool Visible
        {
            get => base.Visible;
            set
            {
                base.Visible = value;

                // The overlay is not set here; only the base object and the rings get the new
                // visibility.
                if (_Rings == null)
                    return;

                foreach (var ring in _Rings)
                    ring.Visible = value;
            }
        }

        public override void SetInvisibleOverride(bool invisibleOverride)
        {
            base.SetInvisibleOverride(invisibleOverride);
            foreach (var ring in _Rings)
                ring.SetInvisibleOverride(invisibleOverride);
        }
    }
}
