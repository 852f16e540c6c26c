namespace Core.Interfaces.Core.Animations
{
    using Kraken.Core.Interfaces;
    using Listeners;

    /// <summary>
    /// Defines functionality for animated sprites that play in a loop.
    /// </summary>
    public interface IAnimation : INameable, IDisposable, IVisible, INotifier<IAnimationCompleteListener>
    {
        /// <summary>
        /// Plays the animation from the start.
        /// </summary>
        void Play();

        /// <summary>
        /// Stops playing the animation.
        /// </summary>
        /// <param name="complete">True if animation should finish, false if it should end immediately.</param>
        void Stop(bool complete);
    }
}
