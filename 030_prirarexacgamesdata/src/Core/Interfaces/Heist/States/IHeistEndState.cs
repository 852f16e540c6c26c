namespace Core.Interfaces.Heist.States
{
    using System;

    /// <summary>
    /// Interface for the end state of the heist.
    /// </summary>
    public interface IHeistEndState : IHeistState, IDisposable
    {
        /// <summary>
        /// Sets the delegate to execute at the end of the heist display sequence to allow the parent town to continue.
        /// </summary>
        /// <param name="callback">Delegate to call on callback.</param>
        void SetEndHeistCallback(Action callback);
    }
}
