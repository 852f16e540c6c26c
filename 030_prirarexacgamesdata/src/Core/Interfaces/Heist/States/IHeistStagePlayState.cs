namespace Core.Interfaces.Heist.States
{
    using System;
    using Kraken.Core.SlotTemplate.States;

    /// <summary>
    /// Defines a state that relates to a singular z0 stage.  This state will give access to the user for player input and allow them to give input to the stage.
    /// </summary>
    public interface IHeistStagePlayState : IHeistState, IDisposable
    {
        /// <summary>
        /// Sets the delegate called when all stages have been completed.
        /// </summary>
        /// <param name="heistCompleted">Delegate to call on callback.</param>
        void SetHeistCompletedCallback(Action heistCompleted);

        /// <summary>
        /// Passes our headstagestack to the playstate
        /// </summary>
        /// <param name="heistStateStack">State stack used by the heist</param>
        void SetHeistStateStack(StateStack heistStateStack);
    }
}
