/*
 * Moves the robber character between a resting zone and explicit targets. Animation-end callbacks
 * decide when to start running, keep running, slow down or go idle, while Update changes speed per
 * state, steers and writes the new X offset to the character. InBounds is the shared test: with a
 * target set it checks closeness to the target offset, and otherwise it checks the left/right
 * bounds. SetTarget switches to target mode, and LayoutPositionUpdate leaves it once a reached
 * target's anchor moves horizontally, sending the robber back to its bounds.
 */
using System;
using System.Linq;
using Core.Interfaces.Core.Animations;
using Core.Interfaces.Towns.Objects.Characters;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.ErrorManagement.Exceptions;
using Kraken.Core.GameLogic;
using OpenTK;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Layout;

namespace TownCore.Objects.Characters
{
    [ObjectTag("TownRobber")]
    public sealed class Robber : CustomObject, IRobber
    {
        private enum State
        {
            IDLE,
            START_RUN,
            RUNNING,
            ENDING_RUN
        }

        private readonly ICharacter _Character;
        private readonly float _LeftBounds;
        private readonly float _RightBounds;
        /// <summary>
        /// The middle of the bounds, so bounds 100 and 300 give 200; it is the steering point
        /// outside target mode.
        /// </summary>
        private readonly float _MidBounds;

        private readonly string _StartRunKey;
        private readonly string _RunningKey;
        private readonly string _EndRunKey;
        private readonly string _IdleKey;

        private readonly float _MaxVelocity;
        /// <summary>
        /// The idle animation's own fps from the layout, restored whenever the robber idles inside
        /// the bounds.
        /// </summary>
        private readonly double _IdleFps;
        private readonly float _MinimumOffsetDifference;
        private readonly float _IdleOutOfBoundsFps;
        private readonly float _Acceleration;
        private readonly float _Deceleration;

        private readonly float _TargetBoundsMinimum;

        private Vector2 _PreviousAnchorPos;

        private float _Velocity;

        private State _CurrentState;
        private float _Direction;

        private bool _ToTarget;
        private bool _TargetReached;
        private Vector2 _TargetOffset;

        /// <summary>
        /// Target mode compares XOffset with the target offset, and bound mode compares X with the
        /// bounds; both tests are strict.
        /// </summary>
        private bool InBounds
        {
            get
            {
                if (_ToTarget)
                {
                    return XOffset > _TargetOffset.X - _TargetBoundsMinimum &&
                           XOffset < _TargetOffset.X + _TargetBoundsMinimum;
                }

                return X > _LeftBounds && X < _RightBounds;
            }
        }

        public Robber(ParsedPackage package) : base(package, true)
        {
            // Uses the first character found; a layout without one is rejected.
            _Character = GetAll<ICharacter>().FirstOrDefault();

            if (_Character == null)
            {
                throw new BadLayoutXML("Robber needs to have a Character defined");
            }

            _IdleKey = package.GetValue<string>("IdleAnim");
            _StartRunKey = package.GetValue<string>("StartRunAnim");
            _RunningKey = package.GetValue<string>("RunAnim");
            _EndRunKey = package.GetValue<string>("EndRunAnim");

            _Character.GetAnimation(_IdleKey).AddEndAction(OnIdleComplete, false);
            _IdleFps = _Character.GetAnimation(_IdleKey).Fps;
            _Character.GetAnimation(_StartRunKey).AddEndAction(OnStartRunComplete, false);
            _Character.GetAnimation(_RunningKey).AddEndAction(OnRunComplete, false);
            _Character.GetAnimation(_EndRunKey).AddEndAction(OnEndRunComplete, false);

            _PreviousAnchorPos = ParentAnchor?.GetAbsolutePosition() ?? Vector2.Zero;

            _LeftBounds = package.GetValue<float>("LeftTargetBounds");
            _RightBounds = package.GetValue<float>("RightTargetBounds");
            _MidBounds = _LeftBounds + ((_RightBounds - _LeftBounds) / 2f);

            _MaxVelocity = package.GetValue<float>("MaxVelocity");
            _Acceleration = package.GetValue<float>("Acceleration");
            _Deceleration = package.GetValue<float>("Deceleration");
            _MinimumOffsetDifference = package.GetValue<float>("MinimumOffsetDifference");
            _TargetBoundsMinimum = package.GetValue<float>("TargetBoundsMinimum");
            _IdleOutOfBoundsFps = package.GetValue<float>("IdleOutOfBoundsFps");

            _Direction = 1;

            // Starts as reached so a layout change before any SetTarget can trigger the return to
            // bounds. UpdateTargetOffset then sets the idle animation's end behaviour for the
            // starting position.
            _TargetReached = true;
            UpdateTargetOffset();
        }

        private void OnStartRunComplete(AnimSprite sprite)
        {
            // A start-run that finishes already in bounds goes straight to slowing down instead of
            // running.
            if (InBounds)
            {
                _Character.ChangeAnimation(_EndRunKey);
                _CurrentState = State.ENDING_RUN;
            }
            else
            {
                _Velocity = _MaxVelocity;
                _Character.ChangeAnimation(_RunningKey);
                _CurrentState = State.RUNNING;
            }
        }

        private void OnIdleComplete(AnimSprite sprite)
        {
            // Only a visible robber outside its zone leaves idle.
            if (!InBounds && Visible)
            {
                _Character.ChangeAnimation(_StartRunKey);
                _CurrentState = State.START_RUN;
            }
        }

        private void OnRunComplete(AnimSprite sprite)
        {
            if (InBounds)
            {
                _Character.ChangeAnimation(_EndRunKey);
                _CurrentState = State.ENDING_RUN;
            }
            else
            {
                // Still outside the zone, so the run animation restarts and is set to loop.
                sprite.Playing = true;
                sprite.EndBehaviour = AnimSprite.EndAnimBehaviour.LOOP_AT_END;
            }
        }

        private void OnEndRunComplete(AnimSprite sprite)
        {
            // Marked reached even after an overshoot, so LayoutPositionUpdate treats the target as
            // done.
            _TargetReached = true;

            if (InBounds)
            {
                _Character.ChangeAnimation(_IdleKey);
                _Velocity = 0;
                // Idle loops again so the stop-at-end set by UpdateTargetOffset does not persist.
                _Character.GetAnimation(_IdleKey).EndBehaviour = AnimSprite.EndAnimBehaviour.LOOP_AT_END;
                _CurrentState = State.IDLE;
            }
            else
            {
                _Character.ChangeAnimation(_StartRunKey);
                _CurrentState = State.START_RUN;
            }
        }

        public void SetTarget(Vector2 offset, bool immediate = false)
        {
            if (immediate)
            {
                // Immediate placement puts the robber MinimumOffsetDifference left of the target;
                // with target 500 and difference 20 it lands at 480.
                XOffset = offset.X - _MinimumOffsetDifference;
            }

            _ToTarget = true;
            _TargetOffset = offset;
            _TargetReached = false;
            // Only an idle robber at least MinimumOffsetDifference away starts a run here; in
            // other states the new target is picked up through InBounds.
            if (_CurrentState == State.IDLE &&
                Math.Abs(XOffset - offset.X) >= _MinimumOffsetDifference)
            {
                _CurrentState = State.START_RUN;
                _Character.ChangeAnimation(_StartRunKey);
            }
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            switch (_CurrentState)
            {
                case State.IDLE:
                    _Character.GetAnimation(_IdleKey).Fps = X < _LeftBounds || X > _RightBounds
                                                           ? _IdleOutOfBoundsFps
                                                           : _IdleFps;

                    _Velocity = 0;
                    break;

                case State.START_RUN:
                    if (!InBounds)
                    {
                        // Speed builds only outside the zone and is capped at MaxVelocity.
                        _Velocity += (float) timeSinceLastUpdate.TotalSeconds * _Acceleration;
                    }

                    if (_Velocity > _MaxVelocity)
                    {
                        _Velocity = _MaxVelocity;
                    }
                    break;
                case State.RUNNING:
                    if (InBounds)
                    {
                        // Inside the zone the run animation is set to stop at its end, so
                        // OnRunComplete can switch to ENDING_RUN while the robber slows.
                        _Character.GetAnimation(_RunningKey).EndBehaviour = AnimSprite.EndAnimBehaviour.STOP_AT_END; 
                        _Velocity -= (float) timeSinceLastUpdate.TotalSeconds * _Deceleration;
                    }
                    else
                    {
                        _Velocity = _MaxVelocity;
                    }
                    break;

                case State.ENDING_RUN:
                    _Velocity -= (float) timeSinceLastUpdate.TotalSeconds * _Deceleration;
                    if (_Velocity < 0)
                    {
                        _Velocity = 0;
                    }
                    break;
            }

            // Direction flips only after the robber passes the steering point by more than
            // MinimumOffsetDifference. With target 500 and difference 20, a right-moving robber
            // turns once XOffset exceeds 520, and a left-moving one turns below 480.
            if (_Direction > 0)
            {
                if (_ToTarget && XOffset > _TargetOffset.X + _MinimumOffsetDifference ||
                    !_ToTarget && X > _MidBounds + _MinimumOffsetDifference)
                {
                    _Direction = -1;
                }
            }
            else
            {
                if (_ToTarget && XOffset < _TargetOffset.X - _MinimumOffsetDifference ||
                    !_ToTarget && X < _MidBounds - _MinimumOffsetDifference)
                {
                    _Direction = 1;
                }
            }

            _Character.ScaleX = _Direction;
            // Moves the object's own offset first, then copies it to the character so the two stay
            // in step.
            XOffset += _Velocity * _Direction * (float) timeSinceLastUpdate.TotalSeconds;
            _Character.Offset = new Vector2(XOffset, YOffset);
        }

        public override void LayoutPositionUpdate(Anchor anchor)
        {
            base.LayoutPositionUpdate(anchor);

            // While a target is pending, only the anchor is recorded, so a later move is measured
            // from here.
            if (_ToTarget && !_TargetReached)
            {
                _PreviousAnchorPos = anchor.GetAbsolutePosition();
                return;
            }

            // A reached target plus a horizontal anchor move beyond the threshold ends target
            // mode, so InBounds returns to the left and right bounds.
            if (Math.Abs(anchor.GetAbsolutePosition().X - _PreviousAnchorPos.X) > 1.1754944e-38f && _TargetReached)
            {
                UpdateTargetOffset();
                _ToTarget = false;
                _PreviousAnchorPos = anchor.GetAbsolutePosition();
            }
        }

        /// <summary>
        /// Changes only animation end behaviours. Out of bounds while idle, the idle animation
        /// stops at its end so OnIdleComplete can start a run. In bounds while running, the run
        /// animation stops at its end so OnRunComplete can end the run.
        /// </summary>
        private void UpdateTargetOffset()
        {
            if (X < _LeftBounds || X > _RightBounds)
            {
                if (_CurrentState == State.IDLE)
                {
                    _Character.GetAnimation(_IdleKey).EndBehaviour = AnimSprite.EndAnimBehaviour.STOP_AT_END;
                }
            }
            else if (_CurrentState == State.RUNNING)
            {
                _Character.GetAnimation(_RunningKey).EndBehaviour = AnimSprite.EndAnimBehaviour.STOP_AT_END;
            }
        }
    }
}
