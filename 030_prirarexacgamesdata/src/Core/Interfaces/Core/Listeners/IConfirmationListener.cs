namespace Core.Interfaces.Core.Listeners
{
    /// <summary>
    /// Defines an interface for listening to a yes or no button response
    /// </summary>
    public interface IConfirmationListener
    {
        /// <summary>
        /// Called when a positive response has been clicked.
        /// </summary>
        void OnConfirm();

        /// <summary>
        /// Called when a negative response has been clicked.
        /// </summary>
        void OnDecline();
    }
}
