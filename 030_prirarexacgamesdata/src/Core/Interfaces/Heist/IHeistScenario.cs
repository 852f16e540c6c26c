namespace Core.Interfaces.Heist
{
    using System.Collections.Generic;
    using Data.Server.Town;
    using Kraken.Core.Layout;
    using States;

    /// <summary>
    /// The collection of visual and non visual objects that make up a particular heist mini game.
    /// </summary>
    public interface IHeistScenario<out T> : System.IDisposable where T : IHeistModel
    {
        /// <summary>
        /// Gets the heist data provided from the town.
        /// </summary>
        TownHeistData HeistData { get; }

        /// <summary>
        /// Provides access to all of the loaded scene containers that this scenario uses for assets
        /// Used to unload the scenes
        /// </summary>
        IDictionary<string, Scene> ActiveScenes { get; }

        /// <summary>
        /// Gets collections of stages that make up the z0 scenario.
        /// </summary>
        IList<IHeistStage> Stages { get; }

        /// <summary>
        /// Gets model instance that the scenario/heist states will interface with.
        /// </summary>
        T Model { get; }

        /// <summary>
        /// Sets the mediator for the scenario
        /// </summary>
        /// <param name="mediator">Serices mediator</param>
        void SetMediator(IMediator mediator);

        /// <summary>
        /// Initialises a new instance of a stateless HeistConfirmState to tell the player how to play.
        /// </summary>
        /// <returns>The fully initialised instance.</returns>
        IHeistConfirmState GetHeistConfirmState();

        /// <summary>
        /// Initialises a new instance of a stateless HeistIntroState that plays at the start of the game.
        /// </summary>
        /// <returns>The fully initialised instance.</returns>
        IHeistIntroState GetHeistIntroState();

        /// <summary>
        /// Initialises a new instance of a Tutorial Confirm State
        /// </summary>
        /// <returns>Returns the tutorial confirmation state</returns>
        ITutorialConfirmState GetTutorialConfirmState();

        /// <summary>
        /// Returns an instance of the tutorial state
        /// </summary>
        /// <returns>Returns a play tutorial state</returns>
        ITutorialState GetPlayTutorialState();

        /// <summary>
        /// Returns an instance of the state which appears after the tutorial has been completed and comfirms the user is ready to play the real button game
        /// </summary>
        /// <returns>Returns a confirmation state after the tutorial</returns>
        ITutorialState GetConfirmRealPlayAfterTutorialState();

        /// <summary>
        /// Initialises a new instance of a stateless HeistStagePlayState for use in starting stages of the heist .
        /// </summary>
        /// <returns>The fully initialised instance.</returns>
        IHeistStagePlayState GetHeistPlayState();

        /// <summary>
        /// Retrieves the current stage id from the ID of the next expected state
        /// </summary>
        /// <returns>The ID of the current stage</returns>
        IHeistStage GetCurrentStage();

        /// <summary>
        /// Moves to the next heist stage
        /// </summary>
        /// <param name="stage">
        /// The last completed stage, which shouldn't be the current.
        /// (to account for the delay between stage-end, and moving state.
        /// </param>
        void StageCompleted(IHeistStage stage);

        /// <summary>
        /// Gets a HeistEnd state that specific to this scenario.
        /// </summary>
        /// <returns>The heist end state for this scenario.</returns>
        IHeistEndState GetHeistEndState();

        /// <summary>
        /// Loads Heist data from the server
        /// </summary>
        /// <param name="heistData">The server's heist data interms of the client.</param>
        void Load(TownHeistData heistData);

        /// <summary>
        /// Called when we're waiting for the server to give us data.
        /// </summary>
        void AwaitingServerData();

        /// <summary>
        /// Called when the server has given us data.
        /// </summary>
        /// <param name="data">The spin data returned by the server.</param>
        void ServerReceived(Data.Server.Responses.HeistPlayData data);
    }
}
