namespace Core.Interfaces.Core.Data
{
    /// <summary>
    /// Defines an interface for accessing game version and server information.
    /// </summary>
    public interface IVersionHandler
    {
        /// <summary>
        /// Defines the version of the game.
        /// </summary>
        /// <returns>String version.</returns>
        string GetVersion();

        /// <summary>
        /// Defines the name of the server that the client is pulling data from.
        /// </summary>
        /// <returns>Server domain string.</returns>
        string GetServer();
    }
}
