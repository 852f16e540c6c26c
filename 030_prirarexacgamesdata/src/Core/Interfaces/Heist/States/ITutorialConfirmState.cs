namespace Core.Interfaces.Heist.States
{
    using System;

    /// <summary>
    /// Defines an interface the a tutorial confirmation state
    /// </summary>
    public interface ITutorialConfirmState : ITutorialState, IHeistState, IDisposable
    {
        /// <summary>
        /// Sets the callback the state will trigger once completed
        /// </summary>
        /// <param name="confirmTutorial">The action to fire.</param>
        void SetConfirmCallback(Action<bool> confirmTutorial);
    }
}
