namespace Core.Interfaces.Core.Listeners
{
    using Animations;

    /// <summary>
    /// Defines callbacks for IAnimation animation updates.
    /// </summary>
    public interface IAnimationCompleteListener
    {
        /// <summary>
        /// Called after one animation step is complete.
        /// </summary>
        /// <param name="animation">Sender animation.</param>
        void OnAnimationComplete(IAnimation animation);
    }
}
