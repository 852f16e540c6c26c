/*
 * Drives a dog character through a loop of idling, running across the town and barking at the
 * robber. Update applies per-state timing and speed changes, then flips and moves the character by
 * its velocity. Most state changes happen in animation callbacks hooked in the constructor: the
 * end of start-run, the end of run, a frame of end-run, the end of end-run and the end of bark.
 * Each idle period ends in PerformAction, which alternates between entering from an offscreen edge
 * and leaving to one, sometimes heading for the robber instead. Nothing moves until
 * SetEnabled(true), and robber runs rely on SetRobber having been called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Interfaces.Core.Animations;
using Core.Interfaces.Core.Audio;
using Core.Interfaces.Towns.Objects.Characters;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.ErrorManagement.Exceptions;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.GameLogic;
using OpenTK;

namespace TownCore.Objects.Characters
{
    [ObjectTag("TownBonzo")]
    public sealed class Bonzo : CustomObject, IBonzo
    {
        private enum State
        {
            IDLE,
            BARKING,
            START_RUN,
            RUNNING,
            END_RUN
        }

        /// <summary>
        /// Shared by all instances; Next(min, max) excludes max, so idle times of 2000 and 5000
        /// give 2000 to 4999 ms.
        /// </summary>
        private static readonly Random _Rng = new Random();

        private readonly string _BarkKey;
        private readonly string _StartRunKey;
        private readonly string _RunningKey;
        private readonly string _EndRunKey;
        private readonly string _IdleKey;

        private readonly ICharacter _Character;
        private readonly float _DefaultScale;
        private readonly int _MinIdleTime;
        private readonly int _MaxIdleTime;
        private readonly float _MaxVelocity;
        private readonly int _MinBarkCount;
        private readonly int _MaxBarkCount;
        private readonly int _Acceleration;
        private readonly int _Range;
        private readonly int _Deceleration;

        private readonly float _LeftOffscreenLimit;
        private readonly float _RightOffscreenLimit;

        private readonly int _RobberChance;
        private readonly int _MinTargetX;
        private readonly int _MaxTargetX;

        private readonly List<ISoundEffect> _BarkSounds;

        private IRobber _Robber;

        private float _Velocity;

        private State _CurrentState;
        private float _Direction;
        private int _NumLoops;

        /// <summary>
        /// Set in RUNNING and read by OnRunEnd, so a run only ends when a run-animation cycle
        /// finishes.
        /// </summary>
        private bool _TargetReached;
        private TimeSpan _TimeTilChange;
        /// <summary>
        /// Starts true so the first action brings the dog in from an edge rather than sending it
        /// off.
        /// </summary>
        private bool _Offscreen;
        private Vector2 _TargetRange;
        /// <summary>
        /// Holds the speed steady through the first frames of the end-run animation until frame 15
        /// starts the slide.
        /// </summary>
        private bool _CanDecelerate;
        private bool _ToRobber;
        private bool _Enabled;

        public Bonzo(ParsedPackage package) : base(package, true)
        {
            _Character = base.Get<ICharacter>(null);
            // The layout must supply a character, because every animation hook below depends on
            // it.
            if (_Character == null)
            {
                throw new BadLayoutXML("Bonzo needs a Character defined");
            }

            _IdleKey = package.GetValue<string>("IdleAnim");
            _BarkKey = package.GetValue<string>("BarkAnim");
            _StartRunKey = package.GetValue<string>("StartRunAnim");
            _RunningKey = package.GetValue<string>("RunAnim");
            _EndRunKey = package.GetValue<string>("EndRunAnim");

            // Frame 1 of the bark animation triggers a sound; the end hooks drive the state
            // changes.
            _Character.GetAnimation(_BarkKey).AddFrameAction(1, OnBark, false);
            _Character.GetAnimation(_BarkKey).AddEndAction(OnBarkEnd, false);
            _Character.GetAnimation(_StartRunKey).AddEndAction(OnStartRunEnd, false);
            _Character.GetAnimation(_RunningKey).AddEndAction(OnRunEnd, false);
            _Character.GetAnimation(_EndRunKey).AddFrameAction(15, OnSlideStarts, false);
            _Character.GetAnimation(_EndRunKey).AddEndAction(OnEndRunEnd, false);

            _DefaultScale = package.GetValue<float>("DefaultScale");
            _MinIdleTime = package.GetValue<int>("MinIdleTime");
            _MaxIdleTime = package.GetValue<int>("MaxIdleTime");
            _MaxVelocity = package.GetValue<float>("MaxVelocity");
            _MinBarkCount = package.GetValue<int>("MinBarkCount");
            _MaxBarkCount = package.GetValue<int>("MaxBarkCount");
            _Acceleration = package.GetValue<int>("Acceleration");
            _Deceleration = package.GetValue<int>("Deceleration");
            _Range = package.GetValue<int>("TargetRange");
            _RobberChance = package.GetValue<int>("RobberChance");
            _LeftOffscreenLimit = package.GetValue<float>("LeftOffscreenLimit");
            _RightOffscreenLimit = package.GetValue<float>("RightOffscreenLimit");
            _MinTargetX = package.GetValue<int>("MinTargetX");
            _MaxTargetX = package.GetValue<int>("MaxTargetX");

            _Direction = 1;
            _Offscreen = true;

            _TimeTilChange = TimeSpan.FromMilliseconds(_Rng.Next(_MinIdleTime, _MaxIdleTime));

            _BarkSounds = GetAll<ISoundEffect>();
        }

        public void SetRobber(IRobber robber)
        {
            _Robber = robber;
        }

        private void OnStartRunEnd(AnimSprite anim)
        {
            _CurrentState = State.RUNNING;
            _Velocity = _MaxVelocity;
            _Character.ChangeAnimation(_RunningKey);
        }

        private void OnRunEnd(AnimSprite anim)
        {
            // If the target has not been reached, nothing changes here and the run continues in
            // RUNNING.
            if (_TargetReached)
            {
                _CanDecelerate = false;
                _Character.ChangeAnimation(_EndRunKey);
                _CurrentState = State.END_RUN;
            }
        }

        public void OnSlideStarts(AnimSprite anim)
        {
            _CanDecelerate = true;
        }

        /// <summary>
        /// Velocity is zeroed however far deceleration got, so the dog stops exactly where the
        /// slide ends.
        /// </summary>
        private void OnEndRunEnd(AnimSprite anim)
        {
            _Velocity = 0;

            if (_ToRobber)
            {
                _Character.ChangeAnimation(_BarkKey);
                // The bark count excludes MaxBarkCount; with 2 and 5 the dog barks two to four
                // times.
                _NumLoops = _Rng.Next(_MinBarkCount, _MaxBarkCount);
                _CurrentState = State.BARKING;
            }
            else
            {
                MakeIdle();
            }
        }

        private void MakeIdle()
        {
            _Character.ChangeAnimation(_IdleKey);
            _CurrentState = State.IDLE;
            _TimeTilChange = TimeSpan.FromMilliseconds(_Rng.Next(_MinIdleTime, _MaxIdleTime));
        }

        /// <summary>
        /// Repeated calls with the same value change nothing. A real change snaps the dog to the
        /// left offscreen limit, stops it and restarts the idle timer.
        /// </summary>
        public void SetEnabled(bool toEnable)
        {
            if (_Enabled == toEnable)
            {
                return;
            }

            _Enabled = toEnable;
            _Character.Offset = new Vector2(_LeftOffscreenLimit, 0);
            _Velocity = 0;
            MakeIdle();
        }

        private void OnBark(AnimSprite anim)
        {
            if (_BarkSounds == null || _BarkSounds.Count == 0)
            {
                return;
            }

            _BarkSounds[_Rng.Next(_BarkSounds.Count)].Play();
        }

        private void OnBarkEnd(AnimSprite anim)
        {
            // A count of zero still yields one bark, since the check comes after the decrement.
            _NumLoops--;

            if (_NumLoops <= 0)
            {
                _ToRobber = false;
                MakeIdle();
            }
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            UpdateStateLogic(timeSinceLastUpdate);

            // A negative direction mirrors the sprite. For movement, velocity 200, direction -1
            // and a 0.016 s frame shift the offset by -3.2.
            _Character.ScaleX = _DefaultScale * _Direction;
            _Character.ScaleY = _DefaultScale;
            _Character.Offset += new Vector2(_Velocity * _Direction * (float) timeSinceLastUpdate.TotalSeconds, 0);
        }

        private void UpdateStateLogic(TimeSpan timeSinceLastUpdate)
        {
            switch (_CurrentState)
            {
                case State.BARKING:
                    // Keeps the dog facing the robber while it barks.
                    _Direction = _Robber.Position.X > _Character.Position.X ? 1 : -1;
                    break;
                case State.IDLE:
                    // A disabled dog stays idle and its timer does not count down.
                    if (!_Enabled)
                    {
                        return;
                    }

                    _TimeTilChange -= timeSinceLastUpdate;
                    if (_TimeTilChange < TimeSpan.Zero)
                    {
                        PerformAction();
                    }
                    break;
                case State.START_RUN:
                    // Acceleration is per second and is capped at MaxVelocity; OnStartRunEnd then
                    // sets full speed anyway.
                    _Velocity += (float) timeSinceLastUpdate.TotalSeconds * _Acceleration;
                    if (_Velocity > _MaxVelocity)
                    {
                        _Velocity = _MaxVelocity;
                    }
                    break;
                case State.RUNNING:
                    // The target window follows the robber every frame, extending Range to either
                    // side of its offset.
                    if (_ToRobber)
                    {
                        float robberOffset = _Robber.Offset.X;
                        _TargetRange = new Vector2(robberOffset - _Range, robberOffset + _Range);
                        _Direction = _Robber.Position.X > _Character.Position.X ? 1 : -1;
                    }

                    // The bounds are strict, so an offset exactly on a window edge does not count
                    // as reached.
                    _TargetReached = _Character.Offset.X > _TargetRange.X && _Character.Offset.X < _TargetRange.Y;
                    break;
                case State.END_RUN:
                    if (!_CanDecelerate)
                    {
                        return;
                    }

                    // Deceleration starts only after the slide begins and is floored at zero.
                    _Velocity -= (float) timeSinceLastUpdate.TotalSeconds * _Deceleration;
                    if (_Velocity < 0)
                    {
                        _Velocity = 0;
                    }
                    break;
            }
        }

        private void PerformAction()
        {
            _TargetReached = false;

            if (_Offscreen)
            {
                // Picks the left or right offscreen limit with equal odds as the entry point.
                float offsetY = _Rng.Next(2) == 1 ? _LeftOffscreenLimit : _RightOffscreenLimit;
                _Character.Offset = new Vector2(offsetY, _Character.Offset.Y);
                // Next(100) gives 0 to 99, so with RobberChance 30 an ordinary walk happens for
                // 31..99 (69%) and a robber run for 0..30 (31%).
                if (_Rng.Next(100) > _RobberChance)
                {
                    int targetX = _Rng.Next(_MinTargetX, _MaxTargetX);
                    // The ordinary target window runs from targetX to targetX + Range and is not
                    // centred on targetX.
                    _TargetRange = new Vector2(targetX, targetX + _Range);
                    _Direction = offsetY < targetX ? 1 : -1;
                    _Offscreen = false;
                }
                else
                {
                    _ToRobber = true;

                    float robberOffsetX = _Robber.Offset.X;
                    _Direction = offsetY < robberOffsetX ? 1 : -1;
                    _TargetRange = new Vector2(_Robber.Offset.X - _Range, _Robber.Offset.X + _Range);
                }

                _Offscreen = false;
            }
            else
            {
                // When the dog is already onscreen, it runs off to a randomly chosen edge, with
                // the window centred on that limit.
                float offsetY = _Rng.Next(2) == 1 ? _LeftOffscreenLimit : _RightOffscreenLimit;
                _TargetRange = new Vector2(offsetY - _Range, offsetY + _Range);
                _Direction = offsetY > _Character.Offset.X ? 1 : -1;
                _Offscreen = true;
            }

            StartRunning();
        }

        private void StartRunning()
        {
            _Character.ChangeAnimation(_StartRunKey);
            _CurrentState = State.START_RUN;
        }

        public override void Dispose()
        {
            base.Dispose();
            // Releases the robber reference held since SetRobber.
            _Robber = null;
        }
    }
}
