namespace Core.Interfaces.Heist.States
{
    using System;
    using Kraken.Core.SlotTemplate.States;
    using UI;

    /// <summary>
    /// Top interface for all heist considered itself a self contained state which acts on a shared ref <see cref="IHeistScenario"/> data.
    /// </summary>
    public interface IHeistState : IDisposable
    {
        /// <summary>
        /// Passes the reference for the scenario to the state.
        /// </summary>
        /// <param name="scenario">Current scenario.</param>
        void SetScenario(IHeistScenario<IHeistModel> scenario);

        /// <summary>
        /// Passes the reference for the scene container (the instance that contains all views) to the state.
        /// </summary>
        /// <param name="heistUI">Scene which holds all the display elements.</param>
        void SetHeistUI(UI.IHeistUI heistUI);
    }
}
