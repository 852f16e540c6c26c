/*
 * Runs a nested state stack for the heist's stages; the stack must be supplied through
 * SetHeistStateStack before entry, because OnEnter starts it. The state counts as complete once it
 * has started and the stack no longer reports an active system. On exit the heist-completed
 * callback fires.
 */
using System;
using Core.Interfaces.Heist.States;
using Kraken.Core.SlotTemplate.States;

namespace HeistCore.States.Heist
{
    /// <inheritdoc cref="IHeistStagePlayState" />
    public class HSPlayStage : HeistState, IHeistStagePlayState
    {
        private bool _Started;
        private Action _HeistCompleted;
        private StateStack _HeistStack;

        /// <inheritdoc />
        public HSPlayStage( string name ) : base( name )
        {
        }

        /// <inheritdoc />
        public void SetHeistCompletedCallback( Action heistCompleted ) => _HeistCompleted = heistCompleted;

        /// <inheritdoc />
        public void SetHeistStateStack( StateStack heistStateStack ) => _HeistStack = heistStateStack;

        /// <inheritdoc />
        protected override void OnEnter()
        {
            base.OnEnter();
            _HeistStack.Start(null);
            // Stops IsComplete from reporting true before the stack has been started.
            _Started = true;
        }

        /// <inheritdoc />
        public override bool IsComplete() => _Started && !_HeistStack.ActiveSystem;

        /// <inheritdoc />
        protected override void OnExit()
        {
            base.OnExit();
            _HeistCompleted.Invoke();
        }
    }
}
