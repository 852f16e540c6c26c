namespace Core.Interfaces.Heist
{
    using Data.Server.Town;

    /// <summary>
    /// Defines callbacks that are called from the heist instance
    /// </summary>
    public interface IHeistInstanceNotification
    {
        /// <summary>
        /// Called when the heist has started - Scenario is passed back to the listener so it can be used to set up HeistUI
        /// </summary>
        /// <param name="scenario">The Heist Scenario</param>
        void HeistStarted(IHeistScenario<IHeistModel> scenario);

        /// <summary>
        /// Called when the heist has started ending.
        /// </summary>
        /// <param name="data">Data for the heist.</param>
        void OnHeistComplete(TownHeistData data);
    }
}
