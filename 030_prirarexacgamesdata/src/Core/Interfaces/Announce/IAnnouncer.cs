namespace Core.Interfaces.Announce
{
    using System;
    using Data.Server.Responses;

    /// <summary>
    /// Defines an interface for performing app compatiblity checks on the aura server.
    /// </summary>
    public interface IAnnouncer
    {
        /// <summary>
        /// Performs a compatibility check against the server.
        /// </summary>
        /// <param name="newVersion">New game version</param>
        /// <param name="onComplete">Delegate to call after receiving the compatibility response</param>
        void Announce(Version newVersion, Action<AnnounceCompatibilityResponse> onComplete);
    }
}
