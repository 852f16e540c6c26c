using System;
using System.Collections.Generic;
using System.Linq;
using Kraken.Core.ErrorManagement;
using Kraken.Core.ErrorManagement.Exceptions;
using Kraken.Core.Events;
using StateEvents = Kraken.Core.Events.Defined.GameLogic.GameState;

namespace Kraken.Core.GameLogic.States
{
    /// <summary>
    /// Central static class responsible for controlling which game state is active.
    /// </summary>
    public static class GameStateService
    {
        /// <summary>
        /// Gets a list of active game states in lazyinit.
        /// </summary>
        /// <value>
        /// The active gamestates list.
        /// </value>
        public static List<GameState> ActiveStates => _ActiveGameStates.ToList();

        /// <summary>
        /// Gets a list of all game states in the directory.
        /// </summary>
        /// <value>
        /// The state directory.
        /// </value>
        public static List<GameState> StateDirectory => _StateDirectory.Values.ToList();

        /// <summary>
        /// To be called once on engine launch
        /// </summary>
        internal static void StaticInit()
        {
            // Must run before any state starts or ends, since both paths trigger these events.
            EventsService.DefineEvent(StateEvents.StateBegin, EventsService.EventType.ENGINE);
            EventsService.DefineEvent(StateEvents.StateEnd, EventsService.EventType.ENGINE);
        }

        private static readonly List<GameState> _ActiveGameStates = new List<GameState>();

        private static readonly Dictionary<string, GameState> _StateDirectory = new Dictionary<string, GameState>();

        private static readonly object _LockingObject = new object();

        /// <summary>
        /// Updates all active states, transitioning to the next state where needed.
        /// </summary>
        internal static void Update()
        {
            //Assume someone could run a bunch of StartState and ExitStates, so we work on a copy of the active states.
            //Transitions use the internal methods, which skip the single state checks of StartState and ExitState.
            
            List<GameState> activeStates;
            
            // The snapshot lets states start and exit during the loop without altering the list
            // being walked, and the lock is not held while Enter and Exit callbacks run.
            lock (_LockingObject)
                activeStates = new List<GameState>(_ActiveGameStates);

            // Where is lazy, so each state's IsComplete is checked only when the loop reaches it.
            // States started in this pass are not in the snapshot and wait for the next Update.
            foreach (var gameState in activeStates.Where(g => g.IsComplete()))
            {
                // Read before exiting, because the old state's OnExit runs first.
                var nextState = gameState.GetNextGameState();

                // The old state's OnExit and StateEnd always run before the new state's StateBegin
                // and OnEnter.
                InternalExitState(gameState);
                InternalStartState(nextState);

                // Exit does not clear the next state, so this only fires when an override of
                // IsComplete or GetNextGameState reports completion without a next state. The old
                // state has already been exited when it throws.
                if (_LockedToSingleState && gameState.GetNextGameState() == null)
                    throw new LoggedException("When the GSS is locked to single state mode, having no states active is not supported");
            }
        }

        /// <summary>
        /// To be called before engine shutdown
        /// </summary>
        internal static void StaticDispose()
        {
            EventsService.UnDefineEvent(StateEvents.StateBegin);
            EventsService.UnDefineEvent(StateEvents.StateEnd);
            lock (_LockingObject)
            {
                //We duplicate the list due to nexstate being disposed.
                foreach (var gameState in new List<GameState>(_StateDirectory.Values))
                    gameState.Dispose();

                _StateDirectory.Clear();
                // Active states are not exited here, so their OnExit does not run at shutdown.
                _ActiveGameStates.Clear();
            }
        }

        /// <summary>
        /// Starts the specified state.
        /// </summary>
        /// <param name="state">The state.</param>
        /// <exception cref="LoggedException">When the GSS is locked to single state mode, having multiple states active at once is not supported</exception>
        public static void StartState(GameState state)
        {
            if (state == null)
                return;

            lock (_LockingObject)
            {
                // In single-state mode any start while a state is active throws before the state
                // is added.
                if (_ActiveGameStates.Count > 0 && _LockedToSingleState)
                    throw new LoggedException(
                        "When the GSS is locked to single state mode, having multiple states active at once is not supported");

                _ActiveGameStates.Add(state);
            }

            UpdateService.RegisterUpdateableObject(state);

            // StateBegin fires before OnEnter, so handlers see the state before its entry setup
            // and age reset.
            EventsService.TriggerEvent(StateEvents.StateBegin, state);

            state.Enter();
        }

        /// <summary>
        /// Exits the specified state.
        /// </summary>
        /// <param name="state">The state.</param>
        public static void ExitState(GameState state)
        {
            if (state == null)
                return;

            // OnExit and StateEnd run before the single-state check. If that check throws, the
            // state has already exited but stays active and registered for update.
            state.Exit();
            EventsService.TriggerEvent(StateEvents.StateEnd, state);
            lock (_LockingObject)
            {
                // Throws whenever exactly one state is active, whichever state is passed.
                if (_ActiveGameStates.Count == 1 && _LockedToSingleState)
                    throw new LoggedException("When the GSS is locked to single state mode, having zero states active is not supported");
                
                // Remove is a no-op for a state that is not active.
                _ActiveGameStates.Remove(state);
            }


            UpdateService.UnRegisterUpdateableObject(state);
        }

        /// <summary>
        /// Inclass use for starting a state during update. Unlike
        /// <see cref="StartState(Kraken.Core.GameLogic.States.GameState)"/> it does not check the single state mode.
        /// </summary>
        /// <see cref="StartState(Kraken.Core.GameLogic.States.GameState)"/>
        /// <param name="state">The state.</param>
        internal static void InternalStartState(GameState state)
        {
            // No single-state check here; callers must keep that mode's one-active-state rule
            // themselves.
            if (state == null)
                return;
            
            lock (_LockingObject)
                _ActiveGameStates.Add(state);

            EventsService.TriggerEvent(StateEvents.StateBegin, state);

            UpdateService.RegisterUpdateableObject(state);

            if (GameCore.Debug && Settings.GameLogic.GameStates.DebugLogVerbose)
                Logger.LogDebug("Entering State " + state.StateName);

            state.Enter();
        }

        /// <summary>
        /// Exits the specified state. This method is designed for inclass use. The method is similar to 
        /// <see cref="ExitState(Kraken.Core.GameLogic.States.GameState)"/>, the exception being that it does not
        /// check the single state mode.
        /// </summary>
        /// <see cref="ExitState(Kraken.Core.GameLogic.States.GameState)"/> 
        /// <param name="state">The state.</param>
        internal static void InternalExitState(GameState state)
        {
            if (state == null)
                return;
            
            state.Exit();
            
            // Removed before StateEnd fires, so handlers see the state as inactive. In ExitState
            // it is still active when the event fires.
            lock (_LockingObject)
                _ActiveGameStates.Remove(state);
            
            EventsService.TriggerEvent(StateEvents.StateEnd, state);
            UpdateService.UnRegisterUpdateableObject(state);
            
            if (GameCore.Debug && Settings.GameLogic.GameStates.DebugLogVerbose)
                Logger.LogDebug("Exiting State " + state.StateName);
        }

        /// <summary>
        /// Gets the game state bu name registered with the state service.
        /// </summary>
        /// <param name="stateName">Name of the game state.</param>
        /// <returns>the game state</returns>
        /// <exception cref="LoggedException"></exception>
        public static GameState GetGameState(string stateName)
        {
            lock (_LockingObject)
            {
                // Lookup uses the dictionary's default ordinal, case-sensitive comparison, and a
                // null name throws ArgumentNullException.
                if (_StateDirectory.ContainsKey(stateName))
                    return _StateDirectory[stateName];

                throw new LoggedException("Failed to find state " + stateName);
            }
        }

        private static bool _LockedToSingleState;

        /// <summary>
        /// Locks the GSS (game state service) to a single state.
        /// Setting this to <code>true</code> will cause an exception if more than 1 game state is active,
        /// or no states are active. States will be swapped based on their next state, but there can never be
        /// multiple, or 0 active states.
        /// </summary>
        /// <param name="active">if set to <c>true</c> [active].</param>
        public static void LockToSingleState(bool active)
        {
            // Turning the lock on does not check how many states are active; a mismatch only
            // surfaces on the next start, exit or transition.
            lock (_LockingObject)
                _LockedToSingleState = active;
        }

        /// <summary>
        /// Determines whether the GameStateService is locked to a single state
        /// </summary>
        /// <returns></returns>
        public static bool IsLockedToSingleState()
        {
            lock (_LockingObject)
                return _LockedToSingleState;
        }

        /// <summary>
        /// Determines whether the specified state is active.
        /// </summary>
        /// <param name="state">The state.</param>
        /// <returns>
        ///   <c>true</c> if the specified state is active; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsGameStateActive(GameState state)
        {
            lock (_LockingObject)
                return _ActiveGameStates.Contains(state);
        }

        /// <summary>
        /// Determines whether the specified state is active.
        /// </summary>
        /// <param name="stateName">Name of the state.</param>
        /// <returns>
        ///   <c>true</c> if the specified state is active; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsGameStateActive(string stateName)
        {
            // Matches the name against every active state, including ones that were never
            // registered.
            lock (_LockingObject)
                return _ActiveGameStates.Any(a => a.StateName.Equals(stateName));
        }

        /// <summary>
        /// Registers a GameState with the service.
        /// </summary>
        /// <param name="state">The game state.</param>
        /// <param name="name">The name.</param>
        /// <exception cref="ArgumentException">State:  + name +  is already registered with the state service.</exception>
        internal static void RegisterGameState(GameState state, string name)
        {
            lock (_LockingObject)
            {
                // Throws ArgumentException rather than LoggedException, so the GameState
                // constructor fails for a duplicate name.
                if (_StateDirectory.ContainsKey(name))
                    throw new ArgumentException("State: " + name + " is already registered with the state service.");

                _StateDirectory.Add(name, state);
            }
        }

        /// <summary>
        /// Un-registers a GameState from the sservice.
        /// </summary>
        /// <param name="name">The name.</param>
        internal static void UnRegisterGameState(string name)
        {
            // An unknown name is ignored.
            lock (_LockingObject)
                _StateDirectory.Remove(name);
        }
    }
}
