namespace Core.Interfaces
{
    /// <summary>
    /// Defines an interface for a service that can create other services
    /// </summary>
    /// <remarks>
    /// Think the new centralised location for service assignment/retrieval
    /// but the mediator doesn't do the instantiation itself
    /// </remarks> 
    public interface IMediator
    {
        /// <summary>
        ///  Checks that the service <see cref="T"/> is alive
        /// </summary>
        /// <typeparam name="T">Service to query</typeparam>
        /// <returns>True if the service is alive</returns>
        bool IsServiceAlive<T>();

        /// <summary>
        ///  Gets the service <see cref="T"/> belivevd to be alive
        /// </summary>
        /// <typeparam name="T">Service to get</typeparam>
        /// <returns>Requested Service</returns>
        T GetService<T>();

        /// <summary>
        /// Destroys a service <see cref="T"/>.
        /// </summary>
        /// <typeparam name="T">Service to destroy</typeparam>
        void DestroyService<T>();

        /// <summary>
        /// Create a service of type <see cref="T"/>.
        /// </summary>
        /// <typeparam name="T">Service to create</typeparam>
        /// <returns>The created service</returns>
        T Create<T>();
    }
}
