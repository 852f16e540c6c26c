namespace Core.Interfaces.Credit
{
    using System;
    using Core;
    using Data.Server.Town;
    using Data.Server.User;
    using UI.Popups;
    using UI.Popups.Listeners;

    /// <summary>
    /// Defines an interface for a popup that appears when the player runs out of credit during a play trigger
    /// </summary>
    public interface INoCreditMessage : IPopup, INotifier<IPopupDismissedListener>
    {
        /// <summary>
        /// Gets or sets an action called when the store button is selected in this popup
        /// </summary>
        Action<INoCreditMessage> OnStoreRequested { get; set; }

        /// <summary>
        /// Sets the Mediator for access to the rest of the services
        /// </summary>
        /// <param name="mediator">Mediator of services </param>
        void SetMediator(IMediator mediator);

        /// <summary>
        /// Sets the source of the stake data
        /// </summary>
        /// <param name="stakeData">Function to get the stake-data</param>
        void SetStakeRetriever(Func<StakeData> stakeData);

        /// <summary>
        /// Sets the source of the user credits
        /// </summary>
        /// <param name="userCreditData">Func to get the user credits</param>
        void SetUserCreditRetriever(Func<UserCreditData> userCreditData);
    }
}
