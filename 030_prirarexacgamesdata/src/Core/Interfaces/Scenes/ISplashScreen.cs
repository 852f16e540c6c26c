using System;

namespace Core.Interfaces.Scenes
{
    /// <summary>
    /// The splash screen shown while the game starts
    /// </summary>
    public interface ISplashScreen : IDisposable
    {
        /// <summary>
        /// Hands the splash screen the mediator to use.
        /// </summary>
        void SetMediator(IMediator mediator);
    }
}
