namespace Core.Interfaces.Heist
{
    using System;
    using System.Collections.Generic;
    using Kraken.Core.Layout;
    using States;
    using UI;

    /// <summary>
    /// A state collection which dictacts the state-machine and how it transitions its states.
    /// </summary>
    public interface IHeistStage : IDisposable
    {
        /// <summary>
        /// Gets the name.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the collections of regular states for this stage.
        /// </summary>
        List<IHeistState> States { get; }

        /// <summary>
        /// Gets the Tutorial States for the current stage
        /// </summary>
        List<ITutorialState> TutorialStates { get; }
    }
}
