namespace Core.Interfaces.Heist.States
{
    using System;

    /// <summary>
    /// Defines the prompt when the game heist is played to advise the player how to participate.
    /// Also allows the user to confirm their understanding to continue, or exit the game back to the parent town.
    /// </summary>
    public interface IHeistConfirmState : IHeistState, IDisposable
    {
        /// <summary>
        /// Sets the delegate to execute on the confirm button being pressed else triggers
        /// a leave town confirm dialog.
        /// </summary>
        /// <param name="confirmCallback">Delegate to call on callback.</param>
        void SetConfirmCompleteCallback(Action<bool> confirmCallback);
    }
}
