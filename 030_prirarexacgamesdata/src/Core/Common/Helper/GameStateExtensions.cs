/*
 * Finishes a state stack: the current state is exited, then each following state is started and,
 * if the predicate allows, exited in turn until none is left. Each state's next state is read
 * before that state is exited.
 */
using System;
using Kraken.Core.GameLogic.States;
using Kraken.Core.SlotTemplate.States;
using Kraken.Core.SlotTemplate.States.DefaultStates;

namespace Core.Common.Helper
{
    public static class GameStateExtensions
    {
        public static bool CompleteStack(this StateStack stack, Func<BaseState, bool> predicate = null)
        {
            var state = stack.CurrentState;
            var nextState = state.GetNextGameState() as BaseState;
            GameStateService.ExitState(state);

            state = nextState;
            var continueStack = true;

            while (state != null)
            {
                GameStateService.StartState(state);

                // A false answer stops with that state started but not exited and returns false;
                // without a predicate every state runs and the result is true.
                continueStack = predicate != null ? predicate(state) : true;

                if(!continueStack)
                    break;

                nextState = state.GetNextGameState() as BaseState;
                GameStateService.ExitState(state);

                state = nextState;
            }
            return continueStack;
        }
    }
}
