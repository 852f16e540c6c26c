/*
 * Runs an ordered list of BaseStates one after another. Each state, on entry, takes the next one
 * off the front of the list as its successor. Start either starts the first state through
 * GameStateService or attaches the chain to a state that is already running. The stack registers
 * for updates and, once it has stopped being active, calls OnSystemComplete once. A state list can
 * be set only once per instance.
 */
using Kraken.Core.GameLogic;
using Kraken.Core.GameLogic.States;
using Kraken.Core.Interfaces;
using Kraken.Core.SlotTemplate.States.DefaultStates;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kraken.Core.SlotTemplate.States
{
    public class StateStack : Object, IUpdateable
    {
        public bool ActiveSystem
        {
            // The stack counts as active until it is started. After that it is active while the
            // current state and the last state handed out both exist and are undisposed. For
            // example, with [A,B], B's entry finds the list empty, so _NextState stays B, and the
            // stack goes inactive only when B exits and is disposed.
            get { return !_SystemStarted || (CurrentState != null && !CurrentState.IsDisposed() && (_NextState != null && !_NextState.IsDisposed())); }
        }
        private bool _PreviousActiveSystem;
        private bool _SystemStarted;
        protected List<BaseState> _ActiveStates;

        public virtual List<BaseState> ActiveStates { get { return _ActiveStates; } protected set
        {
            // Every state in the list is linked back to this stack, so that its OnEnter pulls
            // successors from here.
            value.ForEach(s => s.SetStateStack(this));
            _ActiveStates = value;
        }}

        private BaseState _NextState;

        public BaseState CurrentState { get; set; }

        public StateStack()
        {
            UpdateService.RegisterUpdateableObject(this);
        }

        public void SetStateList(List<BaseState> stateList)
        {
            if (ActiveStates != null)
            {
                // Resetting is not supported, so a new StateStack is needed for another flow.
                throw new Exception("You cannot set the state list after you have already set a state list, if you want to perform another state flow make a new state system");
            }
            ActiveStates = stateList;
            foreach (var state in stateList)
            {
                state.SetStateStack(this);
            } 
        }

        public Action<StateStack> OnSystemComplete { get; set; }

        public virtual void Start(BaseState currentActiveState)
        {
            _SystemStarted = true;
            if (currentActiveState == null)
            {
                // The first queued state is removed from the list and started directly.
                CurrentState = (BaseState)GetNextGameState();
                GameStateService.StartState(CurrentState);
                return;
            }
            CurrentState = currentActiveState;
            // Here an already running state is given the front of the list as its successor
            // instead of starting anything.
            CurrentState.SetNextGameState(GetNextGameState());
        }
        public GameState GetNextGameState()
        {
            // On an empty list this returns null without clearing _NextState, which is what
            // ActiveSystem relies on to track the final state.
            if (ActiveStates.Count == 0)
            {
                return null;
            }
            var returnState = ActiveStates.First();
            _NextState = returnState;
            ActiveStates.RemoveAt(0);
            return returnState;
        }

        public override void Dispose()
        {
            UpdateService.UnRegisterUpdateableObject(this);
            _Disposed = true;
            // Clears the successor of the last state handed out, so that it does not chain into a
            // state this stack has already released.
            _NextState?.SetNextGameState((GameState)null);
            _NextState = null;
            CurrentState = null;
            if (ActiveStates != null)
            {
                // Queued states that never ran are disposed here.
                foreach (var state in ActiveStates)
                {
                    state.Dispose();
                }
            }
            ActiveStates?.Clear();
        }

        public void Update(TimeSpan timeSinceUpdate)
        {
            // _PreviousActiveSystem is true on the first inactive update, so the callback fires on
            // the second consecutive update that finds the stack inactive.
            if (!_PreviousActiveSystem && !ActiveSystem && OnSystemComplete != null)
            {
                OnSystemComplete(this);
                // The callback is cleared so that it fires at most once.
                OnSystemComplete = null;
            }

            _PreviousActiveSystem = ActiveSystem;
        }


        public bool CanUpdate()
        {
            // This becomes false once Dispose has set _Disposed.
            return _Disposed == false;
        }
    }
}
