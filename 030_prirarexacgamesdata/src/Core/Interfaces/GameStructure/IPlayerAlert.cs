namespace Core.Interfaces.GameStructure
{
    using System;
    using Kraken.Core.Interfaces;

    /// <summary>
    /// Defines an interface for visualising a simple text notification to a user for some length of time.
    /// </summary>
    public interface IPlayerAlert : IVisible, Kraken.Core.Interfaces.IDisposable
    {
        /// <summary>
        /// Displays a named object with animations.
        /// </summary>
        /// <param name="message">Message to display.</param>
        /// <param name="changeTime">Time to take transitioning into visibility.</param>
        /// <param name="displayDuration">Time to be left visible.</param>
        void DisplayMessage(string message, TimeSpan changeTime, TimeSpan displayDuration);

        /// <summary>
        /// Hides the displayed message with an animation.
        /// </summary>
        /// <param name="changeTime">Time to take transitioning out of visibility.</param>
        void HideMessage(TimeSpan changeTime);


        /// <summary>
        /// Sets the mediator for this instance
        /// </summary>
        /// <param name="mediator">Mediator with service access</param>
        void SetMediator(IMediator mediator);
    }
}
