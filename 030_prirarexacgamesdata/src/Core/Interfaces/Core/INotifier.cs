namespace Core.Interfaces.Core
{
    /// <summary>
    /// IEvent managers of typed objects should implement this interface.
    /// </summary>
    /// <typeparam name="T1">Type, generally decorated with IEventListener.</typeparam>
    public interface INotifier<T1>
    {
        /// <summary>
        /// Registers a listener to get all current and future events dispatched by this instance.
        /// </summary>
        /// <param name="listener">IEvent listener.</param>
        void RegisterListener(T1 listener);

        /// <summary>
        /// Deregisters an existing listener(and its event listeners), so it no longer receives events.
        /// </summary>
        /// <param name="listener">IEvent listener.</param>
        void DeregisterListener(T1 listener);
    }
}
