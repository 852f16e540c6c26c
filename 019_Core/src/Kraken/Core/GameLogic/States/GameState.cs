using System;
using Kraken.Core.Interfaces;

namespace Kraken.Core.GameLogic.States
{
    /// <summary>
    /// An GameState represents an single state in progression through the game.
    /// 
    /// A typical example would be the MainMenu state, which has a exit event which could go
    /// to the IntroVid state, LoginMenu state, etc.
    /// </summary>
    public abstract class GameState: Kraken.Core.Interfaces.IDisposable, IUpdateable
    {
        /// <summary>
        /// Instantiates a new GameState
        /// </summary>
        /// <param name="name">The name of this state, which will be used in references to this state by name.</param>
        protected GameState(string name)
        {
            // The base constructor registers this state, so a state with a name already in the
            // directory makes construction throw ArgumentException.
            StateName = name;
            _TimeSinceStateEnter = new TimeSpan();
            GameStateService.RegisterGameState(this, StateName);
        }

        /// <summary>
        /// Skip registry constructor, used for temporary states, eg Transitions.
        /// </summary>
        /// <param name="name">The name of the state, which won't be attached to this state.</param>
        /// <param name="skipRegister">if set to <c>true</c> [skip register].</param>
        internal GameState(string name, bool skipRegister)
        {
            StateName = name;
            _TimeSinceStateEnter = new TimeSpan();
            // A state built with skipRegister cannot be found by GetGameState or
            // SetNextGameState(string), and StaticDispose does not dispose it.
            if (!skipRegister)
                GameStateService.RegisterGameState(this, StateName);
        }

        /// <summary>
        /// The called when the state is entered.
        /// 
        /// This typically will contain any initialization (eg rendering bg) which is needed for the state to operate.
        /// </summary>
        protected abstract void OnEnter();

        /// <summary>
        /// The method called when the state is exited.
        /// 
        /// This typically will contain any cleanup action (eg disposing of the  bg) which is needed after the state operates.
        /// </summary>
        protected abstract void OnExit();

        /// <summary>
        /// Gets the name of this state.
        /// </summary>
        public string StateName { get; }

        /// <summary>
        /// A non-null value is what marks this state complete; GameStateService.Update swaps to
        /// this state on its next pass.
        /// </summary>
        private GameState _NextState;

        private TimeSpan _TimeSinceStateEnter;

        private bool _IsDisposed;

        /// <summary>
        /// Called when the state is disposed
        /// </summary>
        public virtual void Dispose()
        {
            // Clearing the next state makes IsComplete false, so a disposed state that is still
            // active does not trigger a transition.
            _NextState = null;
            GameStateService.UnRegisterGameState(StateName);
            _IsDisposed = true;
        }
        
        public bool IsDisposed()
        {
            return _IsDisposed;
        }

        /// <summary>
        /// Called each update. IF your derived class overrides the base update class, it is required to call this update method first,
        /// eg:
        /// <code>
        /// <para>
        ///     public override void Update(TimeSpan timeSinceUpdate)
        ///         {
        ///             base.Update(timeSinceUpdate);
        /// </para>
        /// <para>
        ///             //Your logic
        /// </para>
        /// <para>
        ///         }
        /// </para>
        /// </code>
        /// </summary>
        /// <param name="timeSinceUpdate"></param>
        public virtual void Update(TimeSpan timeSinceUpdate)
        {
            // Overrides that skip this call leave GetStateAge at zero.
            _TimeSinceStateEnter += timeSinceUpdate;
        }

        /// <summary>
        /// GameStates can call the Update method
        /// </summary>
        /// <returns><code>true</code> is the state should be updated.</returns>
        public virtual bool CanUpdate()
        {
            return true;
        }

        /// <summary>
        /// Is update paused for this object
        /// </summary>
        /// <returns><code>true</code> if the update is paused for this object, otherwise <code>false</code></returns>
        public virtual bool IsUpdatePaused()
        {
            return false;
        }

        internal void Enter()
        {
            // Any next state left over from an earlier run is dropped before OnEnter, so a
            // re-entered state does not end at once; a next state set inside OnEnter is kept.
            _NextState = null;
            OnEnter();
            // The age is reset after OnEnter, so it counts only Update time after entry.
            _TimeSinceStateEnter = new TimeSpan(0);
        }

        internal void Exit()
        {
            // _NextState is not cleared here; GameStateService.Update reads it again after exiting
            // the state.
            OnExit();
        }

        /// <summary>
        /// Gets the amount of time this state has been active for.
        /// </summary>
        /// <returns></returns>
        public virtual TimeSpan GetStateAge()
        {
            return _TimeSinceStateEnter;
        }

        /// <summary>
        /// Gets the next state to be entered, or NULL if not defined.
        /// </summary>
        /// <returns></returns>
        public virtual GameState GetNextGameState()
        {
            return _NextState;
        }

        /// <summary>
        /// Sets the state to move this state to when this state is complete.
        /// </summary>
        /// <param name="state">The state to load when this state ends.</param>
        public virtual void SetNextGameState(GameState state)
        {
            _NextState = state;
        }

        /// <summary>
        /// Sets the state, by name, to move this state to when this state is complete.
        /// </summary>
        /// <param name="stateName"></param>
        /// <exception cref="Kraken.Core.ErrorManagement.Exceptions.LoggedException">If no state with the provided stateName exists.</exception>
        public virtual void SetNextGameState(string stateName)
        {
            // Throws if the name is not registered, leaving the current next state unchanged.
            _NextState = GameStateService.GetGameState(stateName);
        }

        /// <summary>
        /// Returns <code>true</code> when this state is ended, and another state is replacing this state as the
        /// active state.
        /// </summary>
        /// <returns> <code>true</code> if this state is ending, else <code>false</code>.</returns>
        public virtual bool IsComplete()
        {
            // Passing null to SetNextGameState(GameState) keeps this state running.
            return _NextState != null;
        }
    }
}
