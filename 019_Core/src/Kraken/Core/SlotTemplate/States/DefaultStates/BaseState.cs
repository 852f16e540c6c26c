/*
 * Base class for template states. Each instance gets a unique display name from a static counter,
 * and its completion is the EndState flag. On entry it takes its successor from the owning
 * StateStack if it has one, or otherwise from GameState's own lookup. Exiting disposes the state
 * and detaches it from its stack.
 */
using Kraken.Core.GameLogic.States;

namespace Kraken.Core.SlotTemplate.States.DefaultStates
{
    public class BaseState : GameState
    {
        /// <summary>
        /// This counter is shared by all instances and goes up once per construction. For example,
        /// the first state built is named "Template-EndGame &lt; 0 &gt;" and the next is suffixed
        /// "&lt; 1 &gt;".
        /// </summary>
        private static int _StateID;
        protected StateStack _StateStack;

        protected virtual bool EndState { get; set; }

        protected void ConfirmEndState()
        {
            EndState = true;
        }

        public string Category { get; }

        /// <summary>
        /// Category keeps the plain name, while the base state name carries the counter suffix.
        /// </summary>
        public BaseState(string name) : base(string.Format("{0} < {1} >", name, _StateID++))
        {
            EndState = false;
            Category = name;
        }

        protected override void OnEnter()
        {
            EndState = false;
            if (_StateStack != null)
            {
                _StateStack.CurrentState = this;
            }
            // The stack's GetNextGameState removes the returned state from the stack's list, so
            // each entry consumes exactly one queued state.
            SetNextGameState(_StateStack != null ? _StateStack.GetNextGameState() : GetNextGameState());
        }

        /// <summary>
        /// Sealed so that subclasses cannot change how a successor is linked.
        /// </summary>
        public sealed override void SetNextGameState(GameState state)
        {
            base.SetNextGameState(state);
        }

        public override bool IsComplete()
        {
            return EndState;
        }

        protected override void OnExit()
        {
            _StateStack = null;
            // A state is disposed on exit and so is not reused once it has run.
            Dispose();
        }

        public void SetStateStack(StateStack parent)
        {
            _StateStack = parent;
        }

        public override void Dispose()
        {
            _StateStack = null;
            base.Dispose();
        }
    }
}
