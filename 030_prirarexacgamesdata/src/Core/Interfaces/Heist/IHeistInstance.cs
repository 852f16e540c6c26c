namespace Core.Interfaces.Heist
{
    using System;
    using Core;
    using Data.Server.Town;

    /// <summary>
    /// Defines the interface for the main heist instance class
    /// </summary>
    public interface IHeistInstance : IDisposable, INotifier<IHeistInstanceNotification>
    {
        /// <summary>
        /// Starts everything to do with the Heist model
        /// </summary>
        /// <param name="heistData">Data for the heist.</param>
        /// <param name="showConfirmState">Whether or not we should show the confirm state when starting.</param>
        void Start(TownHeistData heistData, bool showConfirmState);

        /// <summary>
        /// Starts the process of ending the heist.
        /// </summary>
        void OnHeistComplete();
    }
}
