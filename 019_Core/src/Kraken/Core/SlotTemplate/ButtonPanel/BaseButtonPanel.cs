/*
 * Drives a slot game's button panel scene. It binds every clickable in the scene to press and
 * release callbacks looked up by name, keeps one active BasePanelState that sets the buttons'
 * properties, and reacts to game, error, payout, credit and stake events. Panel state changes go
 * through ChangePanelState, which queues them while Locked or DisableLock is set and replays them
 * when the disable lock is released. Disable locks are counted by integer id, so the panel stays
 * inactive until every error or payout id that locked it has been removed. Init must run before
 * any of this, and Dispose unhooks the same events Init hooks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kraken.Core.ErrorManagement;
using Kraken.Core.Events;
using Kraken.Core.Events;
using Pal = Kraken.Core.Events.Defined.Pal;
using Kraken.Core.GameLogic;
using Kraken.Core.GameLogic.States;
using Kraken.Core.Input;
using Kraken.Core.Layout;
using Kraken.Core.Platform;
using Kraken.Core.SlotTemplate.ButtonPanel.PanelState;
using Kraken.Core.SlotTemplate.Errors;
using Kraken.Core.SlotTemplate.Events;
using Kraken.Core.SlotTemplate.PayoutListener;

namespace Kraken.Core.SlotTemplate.ButtonPanel
{
    public abstract class BaseButtonPanel : Scene
    {
        /// <summary>
        /// Tracks the game round. It starts at OUTSIDE_GAME_ROUND, the enum default, moves to
        /// AWAITING_VALID_GAME_ROUND on RequestedGameStart, and moves to INSIDE_GAME_ROUND when the
        /// round-started event arrives.
        /// </summary>
        private InternalStates _InternalState;
        private bool _Locked;
        /// <summary>
        /// Holds the state that was active when the first disable lock began;
        /// ReverseDisableLockConsole restores it if no state change was attempted during the lock.
        /// </summary>
        private BasePanelState _PreLockState;

        public BasePanelState ActivePanelState { get; private set; }

        public bool Locked
        {
            get { return _Locked; }
            // Setting true only stores the flag. Setting false reapplies the current state at
            // once, which ApplyState still skips while DisableLock is set. States queued in
            // _DisabledAttemptedStates are not replayed here, only when the disable lock is
            // released.
            set
            {
                _Locked = value;
                if (_Locked)
                {
                    return;
                }
                ApplyState();
            }
        }

        /// <summary>
        /// True while at least one disable-lock id is active. ChangePanelState, ApplyState and the
        /// reapply and reconfigure triggers all check it alongside Locked.
        /// </summary>
        public bool DisableLock { get; internal set; }

        /// <summary>
        /// Holds every registered press or release callback for each clickable name. Each Add call
        /// makes its own entry, so registering the same action twice gives two entries.
        /// </summary>
        private readonly Dictionary<string, List<ClickableData>> _PanelClickablesData = new Dictionary<string, List<ClickableData>>();
        /// <summary>
        /// Holds one entry per clickable bound in RegisterInput, kept so Dispose can unbind them.
        /// </summary>
        private readonly List<InputBoundData> _InputBoundClickables = new List<InputBoundData>();
        /// <summary>
        /// Ids of the active disable locks; ActivateDisableLock refuses an id that is already
        /// present.
        /// </summary>
        private readonly List<int> _DisableLocksActive = new List<int>();
        /// <summary>
        /// States passed to ChangePanelState while locked, kept in request order and replayed by
        /// ReverseDisableLockConsole.
        /// </summary>
        private readonly List<BasePanelState> _DisabledAttemptedStates = new List<BasePanelState>();

        protected BaseButtonPanel(string sceneName)
            : base(sceneName, true, false)
        {

        }

        #region Setup

        /// <summary>
        /// Scene objects are created before binding, so clickables added by
        /// CreateAdditionalSceneObjects are bound as well.
        /// </summary>
        public void Init(BasePanelState initialState = null)
        {
            CreateAdditionalSceneObjects();
            BindObjectsToEvents();


            // Gives ActivePanelState a value before any hooked event can reach ApplyState, which
            // uses it without a null check; a null payload makes this state register nothing.
            ChangePanelState(new CustomPanelState(null));

            EventsService.HookEvent(Kraken.Core.Events.Defined.GameLogic.GameState.StateBegin, GameStateEntered);
            EventsService.HookEvent(Kraken.Core.Events.Defined.GameLogic.GameState.StateEnd, GameStateExitted);
            EventsService.HookEvent(DefinedTemplateEvents.IdleEvents.IdleStateEntered, EnterDefinedIdleState);

            EventsService.HookEvent(DefinedTemplateEvents.SlotEvents.GameRoundStarted, StartGameRound);
            EventsService.HookEvent(DefinedTemplateEvents.SlotEvents.GameRoundEnded, EndGameRound);

            EventsService.HookEvent(DefinedTemplateEvents.ButtonPanelEvents.ReapplyButtonPanelState, TriggerReapplyState);

            EventsService.HookEvent(DefinedTemplateEvents.ErrorEvents.ErrorMessageShown, TriggerEnableLockConsole);
            EventsService.HookEvent(DefinedTemplateEvents.ErrorEvents.ErrorMessageRemoved, TriggerEnableUnlockConsole);

            EventsService.HookEvent(DefinedTemplateEvents.PayoutEvents.PayoutActive, TriggerEnableLockConsole);
            EventsService.HookEvent(DefinedTemplateEvents.PayoutEvents.PayoutDeactive, TriggerEnableUnlockConsole);

            EventsService.HookEvent(Pal.OnCreditChange, CreditChanged);
            EventsService.HookEvent(DefinedTemplateEvents.StakeEvents.StakeChangedTo, StakeChanged);

            // The initial state is set before the lock checks below. If an error or payout is
            // already active, this state becomes the pre-lock state that is restored when that
            // lock clears.
            if (initialState != null)
            {
                SetInitialPanelState(initialState);
            }

            AfterInitialisation();

            // Covers an error or payout that started before the hooks above existed, since its
            // event could not have reached this panel.
            if (NativeGame.ErrorMessage.Active)
            {
                TriggerEnableLockConsole(ErrorMessageScene.DisableLockID);
            }

            if (NativeGame.PayoutListener?.InProgress ?? false)
            {
                TriggerEnableLockConsole(BasePayoutListener.DisableLockID);
            }

        }

        /// <summary>
        /// Unlike ChangePanelState, this never queues: the state becomes active even while locked,
        /// and ApplyState only skips applying it.
        /// </summary>
        private void SetInitialPanelState(BasePanelState initalState)
        {
            ActivePanelState?.Dispose();
            ActivePanelState = initalState;
            ActivePanelState.Initialise(this);
            ApplyState();
        }

        protected virtual void AfterInitialisation()
        {

        }

        protected abstract void CreateAdditionalSceneObjects();

        /// <summary>
        /// Binds each scene object that is a ClickableObject by name through RegisterInput.
        /// </summary>
        private void BindObjectsToEvents()
        {
            //Map Played Buttons and Controlls
            foreach (var clickableObject in _SceneDescriptorGameObjectReference.Where(s => s.Value is ClickableObject).ToList())
            {
                RegisterInput(clickableObject.Value.Name);
            }
        }
        
        private void RegisterInput(string objectName)
        {
            GameObject obj = GetObjectFromScene(objectName);
            ClickableObject clickable = obj as ClickableObject;
            if (clickable == null)
            {
                Logger.Log(Logger.LogType.DEBUG, "'" + objectName + "' does not return an object located in this scene that extends ClickableObject, please check the reference name is set");
                return;
            }
            // A clickable that is already bound is skipped, so binding the same object twice does
            // not double its callbacks.
            if (_InputBoundClickables.Any(s => s.Clickable.Equals(clickable))) return;
            // The lambdas route by name, so callbacks added later with AddOnPress or AddOnRelease
            // are found at press time without rebinding.
            _InputBoundClickables.Add(new InputBoundData(clickable, c =>
                                                                   {
                                                                       ObjectPressed(c.Name);
                                                                   }, s =>
                                                                      {
                                                                          ObjectReleased(s.Name);
                                                                      }));
        }
        
        #region OnPress/OnRelease

        /// <summary>
        /// Throws when the name is not a ClickableObject in this scene, and creates the list for
        /// that name on first use.
        /// </summary>
        public void AddOnPress(string clickableName, Action<ClickableObject> onPress)
        {
            if (!(GetObjectFromScene(clickableName) is ClickableObject))
            {
                throw new NullReferenceException(clickableName + " does not have a ClickableObject registered in the scene");
            }
            if (!_PanelClickablesData.ContainsKey(clickableName))
            {
                _PanelClickablesData.Add(clickableName, new List<ClickableData>());
            }
            _PanelClickablesData[clickableName].Add(new ClickableData(onPress, null));
        }

        /// <summary>
        /// An unknown name throws, but a known name without this action only logs a warning. Only
        /// the first matching entry is removed, so an action added twice needs two calls.
        /// </summary>
        public void RemoveOnPress(string clickableName, Action<ClickableObject> onPress)
        {
            if (!_PanelClickablesData.ContainsKey(clickableName))
            {
                throw new Exception("You are trying to remove an OnPress event from ClickableObject " + clickableName + " which doesn't exit");
            }
            ClickableData data = _PanelClickablesData[clickableName].FirstOrDefault(s => s.OnPress != null && s.OnPress.Equals(onPress));
            if (data == null)
            {
                Logger.Log(Logger.LogType.WARNING, "You are trying to remove an action from " + clickableName + " when there isn't one");
                return;
            }
            _PanelClickablesData[clickableName].Remove(data);
        }

        public void AddOnRelease(string clickableName, Action<ClickableObject> onRelease)
        {
            if (!(GetObjectFromScene(clickableName) is ClickableObject))
            {
                throw new NullReferenceException(clickableName + " does not have a ClickableObject registered in the scene");
            }
            if (!_PanelClickablesData.ContainsKey(clickableName))
            {
                _PanelClickablesData.Add(clickableName, new List<ClickableData>());
            }
            _PanelClickablesData[clickableName].Add(new ClickableData(null, onRelease));
        }

        /// <summary>
        /// Unlike RemoveOnPress, an unknown name makes the dictionary indexer throw
        /// KeyNotFoundException, and a missing action throws instead of warning.
        /// </summary>
        public void RemoveOnRelease(string clickableName, Action<ClickableObject> onRelease)
        {
            ClickableData data = _PanelClickablesData[clickableName].FirstOrDefault(s => s.OnRelease != null && s.OnRelease.Equals(onRelease));
            if (data == null)
            {
                throw new Exception("You are trying to remove an action from " + clickableName + " when there isn't one");
            }
            _PanelClickablesData[clickableName].Remove(data);
        }

        #endregion

        protected void ObjectPressed(string clickableName)
        {
            // Names with no registered callbacks are ignored.
            if (!_PanelClickablesData.ContainsKey(clickableName)) return;

            ClickableObject click = this.GetObjectFromScene<ClickableObject>(clickableName);

            // Iterates over a copy, so a callback may add or remove callbacks for this name
            // without breaking the loop. Entries that hold only a release action are skipped by
            // the null check.
            _PanelClickablesData[clickableName].ToList().ForEach(s => s.OnPress?.Invoke(click));
        }

        protected void ObjectReleased(string clickableName)
        {
            if (!_PanelClickablesData.ContainsKey(clickableName)) return;

            ClickableObject click = this.GetObjectFromScene<ClickableObject>(clickableName);

            _PanelClickablesData[clickableName].ToList().ForEach(s => s.OnRelease?.Invoke(click));
        }

        private void GameStateEntered(object data)
        {
            EnterState((GameState)data);
        }

        private void GameStateExitted(object data)
        {
            ExitState((GameState)data);
        }

        /// <summary>
        /// Subscribes its own handlers to the clickable in the constructor. Each handler first runs
        /// the panel's local callback, then raises ButtonPanelPressed with the bound clickable.
        /// </summary>
        private struct InputBoundData
        {
            public InputBoundData(ClickableObject clickable, System.Action<ClickableObject> localOnPress, System.Action<ClickableObject> localOnRelease)
            {
                LocalOnPress = localOnPress;
                LocalOnRelease = localOnRelease;
                Clickable = clickable;
                Clickable.OnPress += OnPress;
                Clickable.OnRelease += OnRelease;
            }

            public ClickableObject Clickable { get; }

            private Action<ClickableObject> LocalOnPress { get; }

            private Action<ClickableObject> LocalOnRelease { get; }

            private void OnPress(ClickableObject b)
            {
                LocalOnPress?.Invoke(b);
                EventsService.TriggerEvent(DefinedTemplateEvents.ButtonPanelEvents.ButtonPanelPressed, Clickable);
            }

            private void OnRelease(ClickableObject b)
            {
                LocalOnRelease?.Invoke(b);
                EventsService.TriggerEvent(DefinedTemplateEvents.ButtonPanelEvents.ButtonPanelPressed, Clickable);
            }

            public void Dispose()
            {
                Clickable.OnPress -= OnPress;
            }
        }

        #endregion

        protected abstract void GameRoundStarted();

        protected abstract void GameRoundEnded();

        /// <summary>
        /// Skipped while locked; the state is reapplied without registering its objects again.
        /// </summary>
        protected virtual void TriggerReapplyState(object obj)
        {
            if (Locked || DisableLock) return;
            ApplyState();
        }

        /// <summary>
        /// Re-runs Initialise, which clears and rebuilds the state's registrations, before
        /// applying; does nothing while locked.
        /// </summary>
        protected virtual void TriggerReconfigureState()
        {
            if (Locked || DisableLock) return;
            ActivePanelState?.Initialise(this);
            ApplyState();
        }

        protected abstract void OnGameStartRequested();

        /// <summary>
        /// The event payload must be the int id of the lock source, or the cast throws.
        /// </summary>
        private void TriggerEnableLockConsole(object data)
        {
            ActivateDisableLock((int)data);
        }

        private void TriggerEnableUnlockConsole(object data)
        {
            DeactivateDisableLock((int)data);
        }

        private void ActivateDisableLock(int id)
        {
            if (_DisableLocksActive.Contains(id)) return;
            // This runs before the id is added and DisableLock is set, so only the first id runs
            // its body and later ids return at its DisableLock check. Example: an error id then a
            // payout id lock the panel once; removing the error id keeps DisableLock true, and
            // removing the payout id then unlocks.
            EnableDisableLockConsole();
            _DisableLocksActive.Add(id);
            DisableLock = true;
        }

        protected virtual void EnableDisableLockConsole()
        {
            if (DisableLock) return;
            if (_PreLockState != null)
            {
                Logger.Log(Logger.LogType.DEBUG, string.Format("{0} has been overridden as a pre lock state, this means DisableLockConsole was called Before EnableLockConsole", _PreLockState));
            }
            if (Locked)
            {
                Logger.Log(Logger.LogType.DEBUG, "You are trying to apply a DisableLock to " + Name + " when it is already Locked=true");
            }
            // The saved state is not disposed, so its registrations remain for the restore.
            _PreLockState = ActivePanelState;

            // Because the placeholder is swapped in without calling Dispose, the next
            // ChangePanelState disposes the placeholder instead of the saved state.
            ActivePanelState = new CustomPanelState();//This sets prestate to sero and stops it reseting this current state
            // Cleared so ChangePanelState below is not queued. The setter also runs ApplyState on
            // the empty placeholder, which touches no objects but still raises ButtonPanelChanged.
            Locked = false;

            // CustomPanelState copies GameState and Locked by reflection onto every scene object,
            // and logs a warning for each object that lacks one of those properties.
            ChangePanelState(new CustomPanelState(new
            {
                GameState = Button.ButtonState.INACTIVE,
                Locked = false
            }));//This will set visuals of locked but not locked state as it skips the first check of Locked, while DisableLock value is not yet set to true

            // Set last, so nothing can change the panel until the lock is reversed.
            Locked = true;
        }

        private void DeactivateDisableLock(int id)
        {
            // An unknown id is ignored, and DisableLock is then recomputed from the ids that
            // remain.
            if (!_DisableLocksActive.Contains(id)) return;
            _DisableLocksActive.Remove(id);
            DisableLock = _DisableLocksActive.Any();
            ReverseDisableLockConsole();
        }

        protected virtual void ReverseDisableLockConsole()
        {
            // Returns while other lock ids remain.
            if (DisableLock) return;
            if (!Locked)
            {
                Logger.Log(Logger.LogType.DEBUG, "The " + Name + " has been manually Unlocked while Disable-Lock was active, this is dangerous");
            }
            // Clearing Locked reapplies the inactive placeholder state before it is replaced
            // below.
            Locked = false;
            if (!_DisabledAttemptedStates.Any())
            {
                if (_PreLockState == null)
                {
                    Logger.Log(Logger.LogType.WARNING, "There is not state to recover to for " + Name + " back after being EnableDisableLockConsole");
                    return;
                }
                ChangePanelState(_PreLockState);
                _PreLockState = null;
                return;
            }
            // Queued states are applied in request order, each one disposing the one before, so
            // the last one stays active. _PreLockState stays set on this path, which the log in
            // EnableDisableLockConsole reports on the next lock.
            foreach (BasePanelState panelState in _DisabledAttemptedStates.ToList())
            {
                ChangePanelState(panelState);
            }
            _DisabledAttemptedStates.Clear();
        }

        /// <summary>
        /// While locked, the request is queued instead of applied. Otherwise the old state is
        /// disposed, the new one registers its objects against this panel and is then applied.
        /// newState must not be null, since Initialise is called on it.
        /// </summary>
        public void ChangePanelState(BasePanelState newState)
        {
            if (Locked || DisableLock)
            {
                _DisabledAttemptedStates.Add(newState);
                Logger.Log(Logger.LogType.DEBUG, Name + " has been Locked, and you tried to change panel state to newState, state will be applied upon UnLocking");
                return;
            }
            ActivePanelState?.Dispose();
            ActivePanelState = newState;
            ActivePanelState.Initialise(this);
            ApplyState();
        }

        /// <summary>
        /// Requires ActivePanelState to be set, and announces the applied state through
        /// ButtonPanelChanged.
        /// </summary>
        private void ApplyState()
        {
            if (Locked || DisableLock) return;
            ActivePanelState.ApplyState();
            EventsService.TriggerEvent(DefinedTemplateEvents.ButtonPanelEvents.ButtonPanelChanged, ActivePanelState);
        }

        public virtual void CancelAutoplays()
        {

        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {

        }

        #region CoreMachineHandling
        
        /// <summary>
        /// Requests outside OUTSIDE_GAME_ROUND are ignored, so repeated requests while waiting for
        /// a round call OnGameStartRequested only once.
        /// </summary>
        internal void RequestedGameStart()
        {
            if (_InternalState != InternalStates.OUTSIDE_GAME_ROUND) return;
            _InternalState = InternalStates.AWAITING_VALID_GAME_ROUND;

            OnGameStartRequested();
        }

        #endregion

        /// <summary>
        /// Enters INSIDE_GAME_ROUND from any internal state, including straight from
        /// OUTSIDE_GAME_ROUND.
        /// </summary>
        private void StartGameRound(object obj)
        {
            _InternalState = InternalStates.INSIDE_GAME_ROUND;
            GameRoundStarted();
        }

        /// <summary>
        /// An end event without a matching start is ignored.
        /// </summary>
        private void EndGameRound(object obj)
        {
            if (_InternalState != InternalStates.INSIDE_GAME_ROUND) return;
            _InternalState = InternalStates.OUTSIDE_GAME_ROUND;
            GameRoundEnded();
        }

        private void EnterDefinedIdleState(object obj)
        {
            IdleStateEntered();
        }

        private void CreditChanged(object data)
        {
            // OnCreditChanged is deferred through a zero-delay TimedCallback instead of being
            // called inside the event, while stake changes below are handled at once.
            new TimedCallback(TimeSpan.Zero, () => OnCreditChanged((Currency)data), null, TimedCallback.CallbackLevel.Game);
        }

        protected virtual void OnCreditChanged(Currency credit)
        {
            TriggerReconfigureState();
        }

        protected void StakeChanged(object data)
        {
            OnStakeChanged((Currency)data);
        }

        protected virtual void OnStakeChanged(Currency stake)
        {
            TriggerReconfigureState();
        }

        protected abstract void EnterState(GameState state);

        protected abstract void ExitState(GameState state);

        protected abstract void IdleStateEntered();

        public Button GetButton(string name)
        {
            return this.GetObjectFromScene<Button>(name);
        }

        /// <summary>
        /// Unhooks exactly the events hooked in Init; each InputBoundData releases its clickable's
        /// bindings.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            foreach (var inputBoundData in _InputBoundClickables)
            {
                inputBoundData.Dispose();
            }

            EventsService.UnHookEvent(Kraken.Core.Events.Defined.GameLogic.GameState.StateBegin, GameStateEntered);
            EventsService.UnHookEvent(Kraken.Core.Events.Defined.GameLogic.GameState.StateEnd, GameStateExitted);
            EventsService.UnHookEvent(DefinedTemplateEvents.IdleEvents.IdleStateEntered, EnterDefinedIdleState);
            EventsService.UnHookEvent(DefinedTemplateEvents.SlotEvents.GameRoundStarted, StartGameRound);
            EventsService.UnHookEvent(DefinedTemplateEvents.SlotEvents.GameRoundEnded, EndGameRound);

            EventsService.UnHookEvent(DefinedTemplateEvents.ButtonPanelEvents.ReapplyButtonPanelState, TriggerReapplyState);

            EventsService.UnHookEvent(DefinedTemplateEvents.ErrorEvents.ErrorMessageShown, TriggerEnableLockConsole);
            EventsService.UnHookEvent(DefinedTemplateEvents.ErrorEvents.ErrorMessageRemoved, TriggerEnableUnlockConsole);

            EventsService.UnHookEvent(DefinedTemplateEvents.PayoutEvents.PayoutActive, TriggerEnableLockConsole);
            EventsService.UnHookEvent(DefinedTemplateEvents.PayoutEvents.PayoutDeactive, TriggerEnableUnlockConsole);

            EventsService.UnHookEvent(Pal.OnCreditChange, CreditChanged);
            EventsService.UnHookEvent(DefinedTemplateEvents.StakeEvents.StakeChangedTo, StakeChanged);
        }

        private enum InternalStates
        {
            OUTSIDE_GAME_ROUND,
            AWAITING_VALID_GAME_ROUND,
            INSIDE_GAME_ROUND
        }

        /// <summary>
        /// Entries compare equal only by an id from a static counter, so List.Remove on a found
        /// entry removes that exact entry even when another entry holds the same delegate. Example:
        /// adding action A twice gives ids 0 and 1, and RemoveOnPress finds id 0 and removes only
        /// that one.
        /// </summary>
        private class ClickableData
        {
            private static int _GlobalID;
            private readonly int _LocalID;
            public readonly Action<ClickableObject> OnPress;
            public readonly Action<ClickableObject> OnRelease;

            public ClickableData(Action<ClickableObject> onPress, Action<ClickableObject> onRelease)
            {
                _LocalID = _GlobalID++;
                OnPress = onPress;
                OnRelease = onRelease;
            }

            public override bool Equals(object obj)
            {
                ClickableData data = obj as ClickableData;
                if (data == null) return false;
                return _LocalID == data._LocalID;
            }

            public override int GetHashCode()
            {
                unchecked
                {
                    return (_LocalID * 397) ^ (OnPress != null ? OnPress.GetHashCode() : 0);
                }
            }
        }

        /// <summary>
        /// Used by CustomPanelState to target every object in the scene.
        /// </summary>
        public List<GameObject> GetAllObjects()
        {
            return Objects;
        }

    }
}
