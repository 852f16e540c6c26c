/*
 * A countdown callback that registers itself with EventsService when it is constructed. It adds up
 * the time passed to Update and invokes OnEnd once the elapsed time exceeds WaitTime.
 * EventsService.Update drives it each tick with half of the frame time, disposes it once it is
 * complete and then drops it. TimedCallbackManager keeps the optional group membership used to
 * cancel callbacks in bulk.
 */
using Kraken.Core.ErrorManagement;
using Kraken.Core.ErrorManagement.Exceptions;
using System;

namespace Kraken.Core.Events
{
    public class TimedCallback : Object
    {
        public delegate void OnEndTime();
        private TimeSpan _ElapsedTime = TimeSpan.Zero;
        public TimeSpan WaitTime;

        public OnEndTime OnEnd;

        private bool _IsComplete = false;

        public enum CallbackLevel
        {
            Engine,
            Game
        }

        internal CallbackLevel Level
        {
            get;
            set;
        } = CallbackLevel.Game;

        public string GroupName
        {
            get;
            protected set;
        }

        public void AssignNewGroup(string groupName)
        {
            TimedCallbackManager.RemoveCallbackFromGroup(this);
            GroupName = groupName;
            TimedCallbackManager.AddToGroup(this);
        }

        public TimedCallback(TimeSpan waitTime, OnEndTime endCall, string groupName = null,
            CallbackLevel level = CallbackLevel.Game)
        {
            WaitTime = waitTime;
            OnEnd += endCall;
            _ElapsedTime = TimeSpan.Zero;
            EventsService.AddTimedCallback(this);
            // Group assignment comes after registration; on a new instance GroupName is still
            // null, so the removal step inside does nothing and only the add applies.
            AssignNewGroup(groupName);
            Level = level;
        }

        public void CancelTimer()
        {
            _IsComplete = true;
        }

        public void CallFunction()
        {
            if (_IsComplete) return;
            OnEnd?.Invoke();
            _IsComplete = true;
        }

        internal void Update(TimeSpan timeSinceUpdate, bool engineOnly)
        {
            // Blocked updates (engineOnly) still advance Engine-level callbacks, logging the tick
            // count, while Game-level ones are paused.
            if (engineOnly && Level == CallbackLevel.Engine)
            {
                Logger.Log(Logger.LogType.DEBUG, $"Blocked updated called, timespan passed in ticks: {timeSinceUpdate.Ticks}");
            }

            if (engineOnly && Level == CallbackLevel.Game)
            {
                return;
            }
            if (_IsComplete) return;
            _ElapsedTime += timeSinceUpdate;
            // Fires only once elapsed is strictly greater: with WaitTime 1s and 0.5s steps it
            // fires on the third step, not the second.
            if (!(_ElapsedTime > WaitTime)) return;
            OnEnd?.Invoke();
            _IsComplete = true;
        }

        public override void Dispose()
        {
            // Completed callbacks are disposed by EventsService.Update, so a second manual Dispose
            // throws.
            if (_Disposed)
            {
                throw new IsDisposedException("This timed callback is already disposed, they are disposed automatically and do not require manual disposal");
            }

            _Disposed = true;
            _IsComplete = true;
            OnEnd = null;

            TimedCallbackManager.RemoveCallbackFromGroup(this);
        }
        /// <summary>
        /// Is Timed Callback Completed
        /// </summary>
        /// <returns>false if not complete</returns>
        public bool IsComplete()
        {
            return _IsComplete;
        }
    }
}
