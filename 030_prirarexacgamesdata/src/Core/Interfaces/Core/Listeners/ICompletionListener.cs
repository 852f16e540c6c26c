namespace Core.Interfaces.Core.Listeners
{
    /// <summary>
    /// Defines a listener for an action that can either be completed or cancelled.
    /// </summary>
    public interface ICompletionListener
    {
        /// <summary>
        /// Called on completion of the flow the listeners are watching.
        /// </summary>
        void OnComplete();
    }
}
