/*
 * Runs the timed safe-cracking round of stage 2. The player turns the dial to each target the
 * model hands out and holds it there long enough to unlock it. OnEnter fetches the first target,
 * resets the attempts bar and enables the dial; after that the state only reacts to timer and dial
 * callbacks. Update stores each frame's elapsed time, and OnDialRotated adds it to the hold time
 * while the dial sits on the target. A long enough hold counts as an unlock and fetches the next
 * target, leaving the target counts as a failure, and the state ends when the model reports
 * completion or the timer runs out.
 */
using System;
using Core.Interfaces.Heist.UI.Attempts;
using Core.Interfaces.Heist.UI.Timer;
using HeistCore;
using HeistCore.States;
using HF12.Scenes;
using HF12.Stage2.Interfaces;
using Kraken.Core;
using Core.Common.Helper;

namespace HF12.Stage2.States
{
    public class HS12Stage2SafeCrack : HeistState, IHFUITimerCompleteListener, ISafeDialListener
    {
        private HF12Model _Model;
        private HF12Scene2 _Scene1;
        private IHFUITimer _Timer;
        private IHFUIAttemptsBar _AttemptsBar;
        private ISafeDial _SafeDial;
        /// <summary>
        /// Last frame's elapsed time, set by Update. Only rotation events add it to the hold time,
        /// so frames without a rotation event add nothing.
        /// </summary>
        private TimeSpan _Delta;
        /// <summary>
        /// Set once the dial has reached the current target. While it is set, the turning direction
        /// is no longer checked.
        /// </summary>
        private bool _CorrectPosition;
        private TimeSpan _CorrectDuration;
        /// <summary>
        /// Current target from the model. Item1 is the direction the dial must turn in, and Item2
        /// is the rotation passed to the model's position check.
        /// </summary>
        private Tuple<int, double> _Data;

        public HS12Stage2SafeCrack() : base("HS12Stage2SafeCrack")
        {
        }

        protected override void OnEnter()
        {
            base.OnEnter();

            _Model = GetModel<HF12Model>();
            _Scene1 = GetScene<HF12Scene2>();
            _Timer = GetUIComponent<IHFUITimer>();
            _Timer.RegisterListener(this);
            _Timer.Resume();
            // The first target is requested for rotation 0. Later targets are requested for the
            // dial's rotation at that moment.
            _Data = _Model.Stage2GetNextSafePosition(0);
            _AttemptsBar = GetUIComponent<IHFUIAttemptsBar>();
            _AttemptsBar.SetAttempts(0, _Model.Stage2MaxLocks);
            _SafeDial = _Scene1.Get<ISafeDial>();
            _SafeDial.Visible = true;
            _SafeDial.FailSeconds = _Model.Stage2FailSeconds;
            _SafeDial.SetValidDirection(_Data.Item1);
            _SafeDial.SetEnabled(true);
            _SafeDial.RegisterListener(this);
        }

        protected override void OnExit()
        {
            base.OnExit();

            _Timer.Pause();
            _Timer.DeregisterListener(this);
            _SafeDial.SetEnabled(false);
            _SafeDial.DeregisterListener(this);
        }

        public override void Update(TimeSpan timeSinceUpdate)
        {
            _Delta = timeSinceUpdate;
            base.Update(timeSinceUpdate);
        }

        public void TimerCompleted(TimeSpan endTime)
        {
            _SafeDial.SetEnabled(false);
            _Model.Stage2TimeExpired = true;
            
            EndState = true;
        }

        #region ISafeDialListener
        public void OnDialPressed(ISafeDial dial)
        {
        }

        public void OnDialRotated(ISafeDial dial)
        {
            var prevIsCorrectDirection = _Data.Item1 == dial.Direction;
            var isCorrectDirection = _Model.Stage2SafePositionValid(_SafeDial.Rotation, _Data.Item2);

            // Before the target is reached, a valid position only counts while the dial turns in
            // the target direction. After it is reached, any invalid position resets the attempt.
            if (!_CorrectPosition && !prevIsCorrectDirection)
            {
                isCorrectDirection = false;
            }
            
            if (_CorrectPosition && !isCorrectDirection)
            {
                //Incorrect Combination. Reset
                IncorrectCombination();
            }
            else if (!_CorrectPosition && isCorrectDirection)
            {
                //Arrived at a slot
                _CorrectPosition = true;
                dial.Highlight(true);
            }
            
            if(!_CorrectPosition)
            {
                return;
            }
            
            dial.Highlight(true);

            // Example: with a hold time of 1 second and each rotation event carrying a 16 ms
            // frame, 63 events on the target unlock it (63 × 16 = 1008 ms).
            _CorrectDuration += _Delta;
            
            if (_CorrectDuration < TimeSpan.FromSeconds(_Model.Stage2HoldSeconds))
            {
                return;
            }
            
            dial.SuccessfulAttempt();
            dial.Highlight(false);
            _Model.Stage2SuccessAttempt();
            _Data = _Model.Stage2GetNextSafePosition(_SafeDial.Rotation);
            _CorrectPosition = false;
            _CorrectDuration = TimeSpan.Zero;
            _AttemptsBar.SetAttempts(_Model.Stage2CurrentUnlocked, _Model.Stage2MaxLocks);
            
            if (_Model.IsStage2Completed)
            {
                _SafeDial.SetEnabled(false);
                EndState = true;
                return;
            }

            _SafeDial.SetValidDirection(_Data.Item1);
            _SafeDial.SetEnabled(true);
        }

        private void IncorrectCombination()
        {
            _Model.Stage2FailedSafePosition();
            _Data = _Model.Stage2GetNextSafePosition(_SafeDial.Rotation);
            _CorrectPosition = false;
            _CorrectDuration = TimeSpan.Zero;
            _AttemptsBar.SetAttempts(_Model.Stage2CurrentUnlocked, _Model.Stage2MaxLocks);
            _SafeDial.FailedAttempt();
        }

        public void OnDialReleased(ISafeDial dial)
        {
        }

        /// <summary>
        /// IncorrectCombination only picks a new target. This callback applies that target's
        /// direction and re-enables the dial.
        /// </summary>
        public void OnDialFailRecovered(ISafeDial dial)
        {
            _SafeDial.SetValidDirection(_Data.Item1);
            _SafeDial.SetEnabled(true);
        }
        #endregion

        /// <summary>
        /// Ends the state at once, without touching the model or the dial.
        /// </summary>
        public void CombinationUnlocked(ISafeDial dial)
        {
            EndState = true;
        }
    }
}
