/*
 * Turns messages from an embedded slot game into listener notifications and tracks the game's
 * state, stake, autoplay flag and last credit. DataReceived is the main entry point. A message
 * starting with "{" is parsed as JSON and routed by the first known top-level key it contains:
 * viewdata, event, state or action. Anything else, including JSON that fails to parse, is read as
 * "KEY:value" text. Both paths feed private change methods that drop repeated values before
 * notifying, and listeners are picked from one list by the listener interfaces they implement.
 */
using System;
using System.Collections.Generic;
using Core.Data.Slots;
using Core.Data.Web;
using Core.Data.Web.API;
using Core.Data.Web.ActionEvents;
using Core.Interfaces.Core;
using Core.Interfaces.Slots.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Core.Common.Slots {
    public class CoreSlotInterface : ISlotInterface, INotifier<ISlotListener> {
        /// <summary>
        /// These are the top-level JSON keys that decide which type DataReceived deserialises into;
        /// the loading event name is compared after lowercasing.
        /// </summary>
        const string WEB_VIEW_DATA_KEY      = "viewdata";
        const string WEB_EVENT_KEY          = "event";
        const string WEB_STATE_KEY          = "state";
        const string WEB_ACTION_KEY         = "action";
        const string WEB_EVENT_LOADING_NAME = "loadingprogress";

        public SlotState CurrentState { get; private set; }
        /// <summary>
        /// Starts at -1 so the first bet received counts as a change and is reported.
        /// </summary>
        public long        CurrentStake { get; private set; } = -1;
        public bool        IsAutoplay   { get; private set; }

        /// <summary>
        /// Holds the last credit passed to listeners. It starts at -1 so the first balance is
        /// always reported, and later repeats of the same balance are dropped.
        /// </summary>
        long _LastCredit = -1;
        
        /// <summary>
        /// Maps the game's state names to SlotState, with several spellings per state; for example
        /// "BeforeGamble" and "Lobby" both give PRE_READY. A name that matches nothing leaves state
        /// at ERROR, and the message is then ignored without notifying anyone.
        /// </summary>
        public void StateChanged(string value)
        {
            var currentState = this.CurrentState;
            var state = SlotState.ERROR;
            // This is a separate if rather than part of the chain below: "CONNECTING" and "Init"
            // match nothing there, so CONNECTING survives.
            if (value == "CONNECTING" || value == "Init") state = SlotState.CONNECTING;

            if (value == "Loading" || value == "LOADING") state = SlotState.LOADING;
            else if (value == "CollectWin" || value == "READY" || value == "BeforeGamble" || value == "LOBBY" || value == "Lobby") state = SlotState.PRE_READY;
            else if (value == "BeforeSpin") state                                                                                 = SlotState.READY;
            else if (value == "Spinning" || value == "SPINNING") state                                                            = SlotState.SPINNING;
            else if (value == "WinAnimations" || value == "WINS") state                                                           = SlotState.WINS;
            else if (value == "FreeGamesStart" || value == "FreeGamesBeforeSpin" || value == "FREE_GAMES_START") state            = SlotState.FREE_SPINS_START;
            else if (value == "FreeGamesSpinning") state                                                                          = SlotState.FREE_SPINS_SPINNING;
            else if (value == "SpecialWinVisualization" || value == "BONUS_GAME" || value == "Undefined") state                   = SlotState.BONUS_GAME;
            else if (value == "SuperGames" || value == "SUPER_GAME") state                                                        = SlotState.SUPER_GAME;

            // A literal "ERROR" leaves CurrentState unchanged and only calls OnErrorOccured on
            // every listener.
            if (value == "ERROR")
            {
                state = SlotState.ERROR;

                for (var i = _Listeners.Count - 1; i >= 0; i--) _Listeners[i].OnErrorOccured();
                return;
            }

            if (state == SlotState.ERROR) return;
            // Listeners hear only real transitions, so two "Spinning" messages in a row give one
            // SPINNING notification.
            if (currentState == state) return;
            this.StateChanged(currentState, state);
        }

        /// <summary>
        /// Empty or non-numeric text is dropped; "1500" reaches listeners as OnWin(1500).
        /// </summary>
        public void Win(string value)
        {
            if(String.IsNullOrEmpty(value)) return;
            
            if(Int64.TryParse(value, out var w))
                this.Win(w);
        }

        
        public void DataReceived(string value)
        {
            try
            {
                // Once parsing succeeds, this branch returns even if no known key is present. Only
                // an exception during parsing or deserialising falls through to the text format
                // below.
                if (value.StartsWith("{"))
                {
                    var dataReceived = JObject.Parse(value);
                    if (dataReceived.TryGetValue(WEB_VIEW_DATA_KEY, out var data))
                    {
                        var webViewData = SlotDataSerialiser.Deserialize<WebViewData>(value);
                        this.CreditChanged(webViewData.Viewdata.VdtCredit);
                        this.BetChanged(webViewData.Viewdata.VdtTotalbet);
                    }
                    else if (dataReceived.TryGetValue(WEB_EVENT_KEY, out data))
                    {
                        var webData = SlotDataSerialiser.Deserialize<WebEvent>(value);

                        if (webData.Event.Name.ToLowerInvariant() == WEB_EVENT_LOADING_NAME)
                        {
                            // The event value is a percentage, and 1 - ((100 - p) / 100) equals p
                            // / 100. For example, "40" gives 0.4, and text that is not an integer
                            // gives 0.
                            float currentLoadingProcess = int.TryParse(webData.Event.Value, out var loadingProcessAmount) ? loadingProcessAmount : 0, loadingProgress = 1 - ((100 - currentLoadingProcess) / 100);
                            var loadingData = JsonConvert.SerializeObject(new LoadingData { LoadingProgress = loadingProgress });
                            
                            for (var i = _Listeners.Count - 1; i >= 0; i--)
                            {
                                // Only action listeners whose filter includes LOADING or equals
                                // ALL receive the progress.
                                if(_Listeners[i] is ISlotActionListener actionListener)
                                    if (actionListener.ActionTypeFilter.HasFlag(ActionType.LOADING) || actionListener.ActionTypeFilter == ActionType.ALL)
                                        actionListener.OnAction(ActionType.LOADING, loadingData);
                            }
                        }
                    }
                    else if (dataReceived.TryGetValue(WEB_STATE_KEY, out data))
                    {
                        // Credit and autoplay are applied before the state, so state listeners run
                        // after those values are already current.
                        var webData = SlotDataSerialiser.Deserialize<WebSlotState>(value);
                        CreditChanged(webData.State.Balance);
                        ChangeAutoplay(webData.State.Autoplay);
                        StateChanged(webData.State.Name);
                    }
                    else if (dataReceived.TryGetValue(WEB_ACTION_KEY, out data))
                    {
                        var webData = SlotDataSerialiser.Deserialize<WebAction>(value);
                        HandleWebAction(webData);
                    }

                    return;
                }
            }
            catch (Exception)
            {
            }
            
            // Only the part after the first colon is used: "BET:250" gives key "BET" and value
            // "250", and a message with no colon gets an empty value.
            var dataSplit = value.Split(':');
            var dataKey   = dataSplit[0];
            var dataResult = dataSplit.Length > 1 ? dataSplit[1] : string.Empty;
            
            // If the value does not parse, control falls to the later key checks, which do not
            // match, so the message is ignored.
            if (dataKey.Equals("BET"))
            {
                if (Int64.TryParse(dataResult, out var newStake))
                {
                    this.BetChanged(newStake);
                    return;
                }
            }
            if (dataKey.Equals("AUTOPLAY"))
            {
                if (Boolean.TryParse(dataResult, out var newAutoplay))
                {
                    this.ChangeAutoplay(newAutoplay);
                    return;
                }
            }
            // Here the key itself is the state name, which StateChanged maps to FREE_SPINS_START.
            if(dataKey.Equals("FREE_GAMES_START"))
            {
                this.StateChanged(dataKey);
                return;
            }
            if (dataKey.Equals("BALANCE"))
            {
                if (Int64.TryParse(dataResult, out var newCredit))
                {
                    this.CreditChanged(newCredit);
                    return;
                }
            }
            else
                return;
        }

        void CreditChanged(long credit)
        {
            if(_LastCredit == credit)
                return;
            _LastCredit = credit;
            
            // Iterating from the end lets a listener deregister itself during its callback without
            // causing another listener to be skipped.
            for(var i = _Listeners.Count - 1; i >= 0; i--)
                if(_Listeners[i] is ISlotCreditListener creditListener)
                    creditListener.OnCreditUpdated(credit);
        }

        void ChangeAutoplay(bool newAutoplay)
        {
            // IsAutoplay starts false, so an initial "off" produces no notification.
            if(IsAutoplay == newAutoplay)
                return;
            IsAutoplay = newAutoplay;
            // The JSON is serialised once and the same string is handed to every matching action
            // listener.
            var autoplayChangeData = JsonConvert.SerializeObject(new AutoplayData { AutoplayActive = newAutoplay });
                    
            for(var i = _Listeners.Count - 1; i >= 0; i--)
                if(_Listeners[i] is ISlotActionListener actionListener)
                {
                    if(actionListener.ActionTypeFilter.HasFlag(ActionType.AUTOPLAY) || actionListener.ActionTypeFilter == ActionType.ALL)
                        actionListener.OnAction(ActionType.AUTOPLAY, autoplayChangeData);
                }
        }
        
        /// <summary>
        /// CurrentState is set before notifying so that listeners reading it see the new state;
        /// callers have already filtered out repeats.
        /// </summary>
        void StateChanged(SlotState oldState, SlotState newState)
        {
            CurrentState = newState;
            for (var i = _Listeners.Count - 1; i >= 0; i--)
                if (_Listeners[i] is ISlotStateListener stateListener)
                    stateListener.OnSlotStateChanged(oldState, newState);
        }
        
        void BetChanged(long currentStake)
        {
            if(CurrentStake == currentStake) return;
            CurrentStake = currentStake;
            
            var betData = JsonConvert.SerializeObject(new BetData { CurrentStake = currentStake });
            
            for(var i = _Listeners.Count - 1; i >= 0; i--)
            {
                var listener = _Listeners[i];

                // A listener that implements both interfaces gets only OnStakesChanged. Plain
                // action listeners receive CHANGE_BET whatever their ActionTypeFilter is.
                if(listener is ISlotStakeListener stakeListener)
                    stakeListener.OnStakesChanged(CurrentStake);
                else if(listener is ISlotActionListener actionListener)
                    actionListener.OnAction(ActionType.CHANGE_BET, betData);
            }
        }
        
        void Win(long win)
        {
            for(var i = _Listeners.Count - 1; i >= 0; i--)
                if(_Listeners[i] is ISlotWinListener winListener)
                    winListener.OnWin(win);
        }
        
        /// <summary>
        /// Only "autoplayoff" and "autoplayon" are acted on, compared case-insensitively; any other
        /// action name is ignored.
        /// </summary>
        void HandleWebAction(WebAction webAction)
        {
            var action = webAction.Action.Name.ToLowerInvariant();
            if (action.Equals("autoplayoff")) ChangeAutoplay(false);
            else if (action.Equals("autoplayon")) ChangeAutoplay(true);
        }
        
		/// <summary>
		/// Every notify method walks this list from the end, so listeners are called in reverse
		/// registration order.
		/// </summary>
		readonly List<ISlotListener>          _Listeners   = new List<ISlotListener>();

		public void RegisterListener(ISlotListener listener)
		{
			// Registering the same listener twice has no effect.
			if(!_Listeners.Contains(listener))
				_Listeners.Add(listener);
		}
		public void DeregisterListener(ISlotListener listener)
		{
			if(_Listeners.Contains(listener))
				_Listeners.Remove(listener);
		}
	}
}
