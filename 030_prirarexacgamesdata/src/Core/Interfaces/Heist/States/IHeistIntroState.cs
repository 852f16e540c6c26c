namespace Core.Interfaces.Heist.States
{
    using System;

    /// <summary>
    /// Defines the video sequence that plays when the game is played to introduce the heist.
    /// </summary>
    public interface IHeistIntroState : IHeistState, IDisposable
    {
        /// <summary>
        /// Sets the delegate called when the intro sequence has completed.
        /// </summary>
        /// <param name="introComplete">Delegate to call on callback.</param>
        void SetIntroCompleteCallback(Action introComplete);
    }
}
