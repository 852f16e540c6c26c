namespace Core.Interfaces.GameStructure
{
    using System;
    using Core;

    /// <summary>
    /// Defines an interface for the first initialisation logic in our aura games.
    /// </summary>
    public interface IStartupInstance : Kraken.Core.Interfaces.IDisposable, INotifier<IStartupListeners>
    {
        /// <summary>
        /// Called at Google play services completion to final initialise the game 
        /// </summary>
        void Start(IMediator mediator);
    }

    /// <summary>
    /// Defines callbacks for IStartup events.
    /// </summary>
    public interface IStartupListeners
    {
        /// <summary>
        /// Called when play services is completed.
        /// </summary>
        void OnStartupComplete(string townID);
    }
}
