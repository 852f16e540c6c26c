/*
 * Drives the helicopter: once both flags are set, it weaves along a Lissajous path around an orbit
 * point. The orbit point glides toward targets picked at random on alternating sides of
 * TargetOffset. Each frame the horizontal position becomes a Progress value that is sent to
 * registered listeners. Hook lowering, the failed-hook swoop and the win move run as tweens on a
 * private Tweener, and their completion callbacks notify listeners. Movement needs AnimateIn to
 * finish (setting _Oscillating) and SetMovementActive(true); Reset restores the starting state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Common.Objects;
using Core.Interfaces;
using Core.Interfaces.Core;
using Core.Interfaces.Core.Audio;
using Core.Interfaces.Interaction;
using HF09.Stage1.Interfaces;
using Kraken.Core;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Glide;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Input;
using Kraken.Core.Interfaces;
using Kraken.Core.Layout;
using OpenTK;
using IResettable = Core.Interfaces.Core.IResettable;

namespace HF09.Stage1.Objects
{
    [ObjectTag("HF09Stage1Helicopter")]
    public sealed class HF09Stage1Helicopter : CustomObject, IStage1Helicopter, IInputListener
    {
        private readonly Anchor _Anchor;
        private readonly Vector2 _InitialOffset;
        private readonly Vector2 _AnimatedInOffset;
        private readonly float _AnimatedInSeconds;
        private readonly Vector2 _GrabStatueOffset;
        private readonly float _GrabStatueTime;

        private readonly Random _Random = new Random(Environment.TickCount);
        private readonly Tweener _Tweener = new Tweener();

        private float _XAngle;
        private float _YAngle;
        
        private readonly float _OscillateSpeedX;
        private readonly float _OscillateSpeedY;

        /// <summary>
        /// Stored negated, so with the default radius of 200 the sine term moves left as the angle
        /// first grows.
        /// </summary>
        private float _OscillateRadiusX; 
        private float _OscillateRadiusY;
        private bool _Oscillating;
        private float _StartingOscillateRadiusY;
        private bool _Active;
        /// <summary>
        /// Position lives on the anchor when there is one, so tweens and Update that write Offset
        /// move the anchor.
        /// </summary>
        public override Vector2 Offset
        {
            get => _Anchor?.Offset ?? base.Offset;
            set
            {
                if (_Anchor != null) _Anchor.Offset = value;
                else
                {
                    base.Offset = value;
                }
            }
        }

        /// <summary>
        /// X and Y are the minimum and maximum horizontal distance of a new target from
        /// TargetOffset; Y also sets the span used for Progress.
        /// </summary>
        private Vector2 _XSelectionRange;
        private float _Speed;
        /// <summary>
        /// Flips sign on each pick, so successive targets alternate between the two sides of
        /// TargetOffset.
        /// </summary>
        private int _PreviousDirection;
        /// <summary>
        /// _OrbitPoint is the centre of the Lissajous path and moves toward _TargetOrbitPoint at
        /// _Speed pixels per second.
        /// </summary>
        private Vector2 _TargetOrbitPoint;
        private Vector2 _OrbitPoint;
        private float _MoveDelay;
        private TimeSpan _TimeTilTargetSelect;
        private ISoundEffect _RotorSfx;
        private float _ReducedRotorVolume;
        /// <summary>
        /// Movement needs both SetMovementActive(true) and a finished AnimateIn.
        /// </summary>
        private bool MovementActive => _Active && _Oscillating;
        private float _DamageAnimateTime;
        public Rect HitBox => _Hitbox.GetGlobalRect();
        public Vector2 TargetOffset { get; set; }

        private Core.Data.Hitbox _Hitbox;

        public HF09Stage1Helicopter(ParsedPackage package) : base(package)
        {
            _Anchor = ParentAnchor = Get<Anchor>($"{Name}-Anchor");
            _Anchor.Offset = package.GetValue<Vector2>("Offset");
            // Read after the anchor offset is set, so it captures the package "Offset" that Reset
            // returns to.
            _InitialOffset = Offset;
            Rope = Get<IStage1HelicopterRope>();
            _MaxRopeLength = GetValue<float>("MaxRopeLength");
            _RopeLowerTime =
                package.TryGetValue("RopeLowerTime", out float ropeLowerTime)
                    ? ropeLowerTime
                    : 1f;
            _AnimatedInOffset = _OrbitPoint = GetValue<Vector2>("AnimateInOffset");
            _AnimatedInSeconds = GetValue<float>("AnimateInSeconds");
            TargetOffset = GetValue<Vector2>("SuccessOffset");
            _DamageAnimateTime = GetValue<float>("DamageAnimateTime");
            _GrabStatueOffset = GetValue<Vector2>("GrabStatueOffset");
            _GrabStatueTime =
                package.TryGetValue("GrabStatueTime", out float grabStatueTime)
                    ? grabStatueTime
                    : 0.3f;
            _OscillateSpeedX = package.TryGetValue("OscillateSpeedX", out float osSpeedX) ? osSpeedX : 3f;
            _OscillateSpeedY = package.TryGetValue("OscillateSpeedY", out float osSpeedY) ? osSpeedY : 2f;
            _OscillateRadiusX = -(package.TryGetValue("OscillateRadiusX", out float radiusX) ? radiusX : 200f);
            _OscillateRadiusY = _StartingOscillateRadiusY = package.TryGetValue("OscillateRadiusY", out float radiusY) ? radiusY : 20f;
             _XSelectionRange = package.TryGetValue("SelectionRange", out Vector2 selectionRange)
                 ? selectionRange
                 : new Vector2(200, 300);
            _Speed = package.TryGetValue("Speed", out float speed) ? speed : 300;
            _MoveDelay = package.TryGetValue("MoveDelay", out float delay) ? delay : 2f;
            _PreviousDirection = 1;
            // Draw order and touch priority both follow the main sprite's Z.
            Z = TouchPriority = Get<Sprite>($"{Name}-Main").Z;
            _Hitbox = Get<Core.Data.Hitbox>($"{Name}-Hitbox");
            InputManager.RegisterInputListener(this);
            // The first target is picked here, before any movement; _PreviousDirection starts at
            // 1, so the first target lies on the negative side.
            _TargetOrbitPoint = GetNextTargetPoint();
            _TimeTilTargetSelect = TimeSpan.FromSeconds(_MoveDelay);

            _RotorSfx = Get<ISoundEffect>($"{Name}-RotorSfx");
            _ReducedRotorVolume = GetValue<float>("ReducedRotorVolume");
        }

        /// <summary>
        /// Returns the point for the current angles, then advances them; X and Y use different
        /// speeds (defaults 3 and 2 per second), which traces a figure rather than a circle.
        /// </summary>
        Vector2 GetPointOnLissajousCurve( Vector2 center, float xRadius, float yRadius, float deltaTime)
        {
            var x = center.X + (float) Math.Sin(_XAngle) * xRadius;
            var y = center.Y + (float) Math.Cos(_YAngle) * yRadius;
            
            var result = new Vector2(x, y);
            
            
            _XAngle += _OscillateSpeedX * deltaTime;
            _YAngle += _OscillateSpeedY * deltaTime;
 
            return result;            
        }
        
        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            // When movement is off the position is left to tweens, but progress is still broadcast
            // below.
            if (MovementActive)
            {
                Offset = GetPointOnLissajousCurve(_OrbitPoint, _OscillateRadiusX, _OscillateRadiusY, (float) timeSinceLastUpdate.TotalSeconds);
                
                // Every _MoveDelay seconds a new target is chosen, even if the orbit point has not
                // reached the previous one.
                _TimeTilTargetSelect -= timeSinceLastUpdate;
                if (_TimeTilTargetSelect <= TimeSpan.Zero)
                {
                    _TimeTilTargetSelect = TimeSpan.FromSeconds(_MoveDelay);
                    _TargetOrbitPoint = GetNextTargetPoint();
                }

                var direction = _TargetOrbitPoint - _OrbitPoint;
                var len = direction.Length;
                if (len > 0)
                {
                    // Moves a fixed distance per frame; for example, at speed 300 and a 0.016 s
                    // frame it moves 4.8 units. When the remaining distance is no more than that,
                    // it snaps onto the target instead of overshooting.
                    var move = (direction.Normalized() * _Speed) * (float) timeSinceLastUpdate.TotalSeconds;
                    if (direction.Length > move.Length) _OrbitPoint += move;
                    else _OrbitPoint = _TargetOrbitPoint;
                }
            }

            UpdateAndBroadcastProgress();
        }

        /// <summary>
        /// Maps Offset.X linearly onto -1..1: TargetOffset.X - range.Y gives -1, TargetOffset.X
        /// gives 0 and TargetOffset.X + range.Y gives 1, and values outside that band are not
        /// clamped.
        /// </summary>
        private void UpdateAndBroadcastProgress()
        {
            var offset = Offset.X;
            var min = TargetOffset.X - _XSelectionRange.Y;
            // Despite its name, this is the width of the band, 2 * range.Y. For example, with
            // target 0, range.Y 300 and X 150: min -300, width 600, (150 + 300) / 600 = 0.75, so
            // Progress = 0.5.
            var max = (TargetOffset.X + _XSelectionRange.Y) - min;
            var newProgress = (offset - min) / max;
            Progress = (newProgress * 2) - 1;
            
            // Iterating backwards lets a listener deregister itself during the callback without
            // another listener being skipped.
            for (int i = _Listeners.Count - 1; i >= 0; i--) _Listeners[i].OnProgressUpdated(this, Progress);
        }

        private Vector2 GetNextTargetPoint()
        {
            // Random.Next excludes its upper bound, so the distance lies in [range.X, range.Y).
            // The Y coordinate stays at the orbit point's current height, so only X moves.
            var xDist = (float) _Random.Next((int) _XSelectionRange.X, (int) _XSelectionRange.Y);
            _PreviousDirection = -_PreviousDirection;
            xDist *= _PreviousDirection;
            return new Vector2(TargetOffset.X + xDist, _OrbitPoint.Y);
        }

        public override void Dispose()
        {
            base.Dispose();
            InputManager.UnRegisterInputListener(this);
            _Tweener.Dispose();
            // Stops only looping sounds that are still playing, such as the rotor.
            foreach (var sfx in GetAll<ISoundEffect>().Where(s => s.Looping && s.IsPlaying())) sfx.Stop();
        }

        public float Progress { get; set; }
        
        public void LowerHook()
        {
            Get<ISoundEffect>($"{Name}-LowerHookSfx")?.Play();
            // Tweens the rope from its current length, which Reset sets to 0, to the package
            // MaxRopeLength over _RopeLowerTime seconds (default 1). OnHookLowered is sent when it
            // finishes.
            _Tweener.Tween(Rope, new
            {
                Length = _MaxRopeLength
            }, _RopeLowerTime).OnComplete(() =>
                {
                    for (int i = _Listeners.Count - 1; i >= 0; i--) _Listeners[i].OnHookLowered(this);
                });
        }

        public IStage1HelicopterRope Rope { get; private set; }

        public void SetMovementDelay(float delay)
        {
            _MoveDelay = delay;
        }

        public void SetMovementDistanceRange(float min, float max)
        {
            _XSelectionRange = new Vector2(min, max);
        }
        public void SetSpeed(float speed)
        {
            _Speed = speed;
        }

        public void AnimateIn()
        {
            if (!_RotorSfx.IsPlaying()) _RotorSfx.Play();
            // Eases in with a slight overshoot. Oscillation is enabled only on completion, so
            // Update does not fight the tween for Offset.
            _Tweener.Tween(this, new {Offset = _AnimatedInOffset}, _AnimatedInSeconds).Ease(Ease.BackOut).OnComplete(() =>
            {
                _Oscillating = true;
                for (int i = _Listeners.Count - 1; i >= 0; i--) _Listeners[i].OnScreen(this);
            });
        }

        public void SetEnabled(bool enabled)
        {
            InputEnabled = enabled;
        }

        /// <summary>
        /// Rope swing follows the combined flag, so the rope stays still until AnimateIn has
        /// finished. The rotor drops to the package ReducedRotorVolume whenever movement is off.
        /// </summary>
        public void SetMovementActive(bool active)
        {
            _Active = active;
            Rope.Swing(MovementActive);
            _RotorSfx.Volume = _Active ? 1f : _ReducedRotorVolume;
        }

        public void FailedHookAttempt()
        {
            
            // Input and movement states are captured first so they can be restored after the
            // swoop, because they are switched off here.
            var previouslyEnabled = InputEnabled;
            var previouslyMomementActive = MovementActive;
            SetEnabled(false);
            SetMovementActive(false);
            var orig = Offset;
            var dist = Math.Abs((orig - TargetOffset).Length);
            // Duration grows with distance: for example, 100 units with DamageAnimateTime 0.01
            // gives 0.5 s out and 0.5 s back.
            var timeProportionBasedOnDistance = dist * (_DamageAnimateTime / 2.0f);
            
            _Tweener.Tween(this, new {Offset = TargetOffset}, timeProportionBasedOnDistance).OnComplete(() =>
            {
                for (int i = _Listeners.Count - 1; i >= 0; i--) _Listeners[i].OnHookFailedStatueHit(this);
                // The statue-hit notice fires at the target, then the helicopter returns to where
                // it started. Earlier state is restored before OnHookFailedComplete is sent.
                _Tweener.Tween(this, new {Offset = orig}, timeProportionBasedOnDistance).OnComplete(() =>
                {
                    SetEnabled(previouslyEnabled);
                    SetMovementActive(previouslyMomementActive);
                    for (int i = _Listeners.Count - 1; i >= 0; i--) _Listeners[i].OnHookFailedComplete(this);
                });
            });
        }

        public void CenterHelicopterOnWinLocation()
        {
            SetEnabled(false);
            SetMovementActive(false);
            // _Oscillating is cleared so that later calls to SetMovementActive(true) cannot
            // restart the weave.
            _Oscillating = false;
            Rope.Swing(false);
            Get<ISoundEffect>($"{Name}-GrabStatueSfx")?.Play();
            // The rope straightens and the helicopter moves to the grab offset over the same time.
            // The rotor stops and OnComplete is sent only when the move finishes.
            _Tweener.Tween(Rope, new {Rotation = 0}, _GrabStatueTime).Ease(Ease.BackOut);
            _Tweener.Tween(this, new {Offset = _GrabStatueOffset}, _GrabStatueTime).Ease(Ease.BackOut).OnComplete(
                () =>
                {
                    _RotorSfx.Stop();
                    for (int i = _Listeners.Count - 1; i >= 0; i--) _Listeners[i].OnComplete(this);
                });
        }

        private readonly List<IStage1HelicopterListener> _Listeners = new List<IStage1HelicopterListener>();
        private readonly float _MaxRopeLength;
        private readonly float _RopeLowerTime;

        public void RegisterListener(IStage1HelicopterListener listener)
        {
            // Duplicate registrations are ignored, so each listener receives each event once.
            if (_Listeners.Contains(listener)) return;
            _Listeners.Add(listener);
        }

        public void DeregisterListener(IStage1HelicopterListener listener)
        {
            if (!_Listeners.Contains(listener)) return;
            _Listeners.Remove(listener);
        }

        /// <summary>
        /// Progress is recomputed first, so listeners handling OnPressed read the value for this
        /// exact moment.
        /// </summary>
        public bool OnMousePress(int id, Vector2 position, out bool shouldConsume, object data = null)
        {
            shouldConsume = true;
            UpdateAndBroadcastProgress();
            for (int i = _Listeners.Count - 1; i >= 0; i--) _Listeners[i].OnPressed(this);
            return false;
        }

        public void CancelPress(object data = null)
        {
            
        }

        public bool OnMouseMove(int id, Vector2 position, object data = null)
        {
            return false;
        }

        public void OnMouseRelease(int id, Vector2 position, object data = null)
        {
        }

        /// <summary>
        /// Taps count only inside the hitbox's global rectangle, which follows the helicopter.
        /// </summary>
        public bool PerformHitTest(Vector2 position)
        {
            return HitBox.Contains(position);
        }


        public bool InputEnabled { get; set; }
        public int TouchPriority { get; set; }
        /// <summary>
        /// Pending tweens are cancelled first, so their completion callbacks cannot change state
        /// after the reset.
        /// </summary>
        public void Reset()
        {
            _Tweener.TargetCancel(this);
            _Tweener.TargetCancel(_Anchor);
            _Tweener.Cancel();
            SetEnabled(false);
            SetMovementActive(false);
            Offset = _InitialOffset;
            _Oscillating = false;
            _OscillateRadiusY = _StartingOscillateRadiusY; 
            // Zeroed angles restart the Lissajous path from its first point.
            _XAngle = _YAngle = 0f;
            _Active = false;
            _OrbitPoint = _AnimatedInOffset;
            Rope.Reset();
            // A zero length makes the next LowerHook tween from fully retracted.
            Rope.Length = 0f;
            _RotorSfx.Stop();
        }
    }
}
