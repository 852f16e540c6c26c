/*
 * Shows a round's wins one at a time on a reel set. Each win highlights its symbols and gets a
 * WinDispatcher, whose Duration sets the timer for the next win. When the wins run out or are
 * cancelled, highlights stop, dispatchers are finished and disposed, and the finish action runs.
 * Start moves the display from IDLE to INITIAL, Restart moves it to RESTARTED and can loop, and
 * Pause moves it to PAUSED. Only FactoryReset, which also runs on each GameRoundStarted, returns
 * it to IDLE.
 */
using Kraken.Core.ErrorManagement;
using Kraken.Core.Events;
using Kraken.Core.GameLogic;
using Kraken.Core.GameLogic.Reels;
using Kraken.Core.GameModel.Wins;
using Kraken.Core.Platform;
using System;
using System.Collections.Generic;
using System.Linq;
using static Kraken.Core.SlotTemplate.Events.DefinedTemplateEvents;

namespace Kraken.Core.SlotTemplate.WinDisplay
{
    public class BaseWinDisplayer : GameObject
    {
        private enum DisplayState
        {
            IDLE,
            INITIAL,
            RESTARTED,
            PAUSED
        }

        private DisplayState _CurrentDisplayState;
        /// <summary>
        /// This holds the wins in reversed order, so that building a Stack from it pops them in
        /// their original order.
        /// </summary>
        private List<BaseWin> _AvailableWins = new List<BaseWin>();

        protected int _WinShownCounter;
        protected readonly ReelSet _OwnerReelset;
        private Stack<BaseWin> _WinsToShow = new Stack<BaseWin>();
        private readonly List<WinDispatcher> _ActiveDispatchers = new List<WinDispatcher>();
        protected Action _FinishAction;
        protected int _TimesFinished;

        protected TimedCallback _ShowingNextWinCallback;
        private BaseWin NextWin
        {
            get
            {
                // Reading this pops the stack and records the popped win as CurrentWin.
                return CurrentWin = _WinsToShow.Pop();
            }
        }
        private bool NoMoreWins
        {
            get
            {
                return _WinsToShow.Count == 0;
            }
        }

        private bool _Looping;
        private BaseWin CurrentWin { get; set; }
        private Currency _TotalEndValue;

        public BaseWinDisplayer(ReelSet ownerReelSet) : base(false, false)
        {
            _OwnerReelset = ownerReelSet;
            EventsService.HookEvent(SlotEvents.GameRoundStarted, OnGameRoundStart);
        }

        public void Start(IEnumerable<BaseWin> currentWins, Action finishAction, bool addWins = false)
        {
            if (_CurrentDisplayState != DisplayState.IDLE)
            {
                throw new Exception("You cannot start a WinDisplayer which has not been reset");
            }
            _CurrentDisplayState = DisplayState.INITIAL;
            _Looping = false;
            // For example, wins [A,B,C] are reversed to [C,B,A] and pushed in that order, so A is
            // popped first.
            var winArr = currentWins.ToList();
            winArr.Reverse();
            _WinsToShow = new Stack<BaseWin>(winArr.AsEnumerable());
            _AvailableWins = winArr;
            _FinishAction = finishAction;
            _TimesFinished = 0;
            // The win values are summed as longs and cast back to Currency. With addWins set, the
            // sum is added to the previous total instead of replacing it.
            var value = (Currency) _AvailableWins.Sum(s => (long)s.Value);
            _TotalEndValue = addWins ? _TotalEndValue + value : value;
            ShowAllWins();
            OnStart();
        }

        protected virtual void OnStart()
        {
            // Override if you need to
        }

        public void Restart(bool looping, Action finishAction = null)
        {
            var wasPaused = _CurrentDisplayState == DisplayState.PAUSED;
            _CurrentDisplayState = DisplayState.RESTARTED;
            // Looping requires at least one win, because otherwise the loop would end and restart
            // again at once.
            _Looping = looping && _AvailableWins.Any();
            // After a pause the remaining stack is kept, so showing resumes where it stopped.
            // Otherwise every win is queued again.
            if (!wasPaused)
            {
                _WinsToShow = new Stack<BaseWin>(_AvailableWins);
                _AvailableWins = _AvailableWins.ToList();
            }
            _FinishAction = finishAction;
            ShowAllWins();
        }

        public void Pause()
        {
            // Outside RESTARTED, a pause ends the display as a cancel would.
            if (_CurrentDisplayState != DisplayState.RESTARTED)
            {
                Logger.Log(Logger.LogType.NOTICE, Name + " isn't in the " + DisplayState.RESTARTED + " state, so Pause() will just act as OnInteract(null)");
                OnInteract();
                return;
            }
            _CurrentDisplayState = DisplayState.PAUSED;
            _Looping = false;
            _ShowingNextWinCallback?.CancelTimer();
            _ShowingNextWinCallback = null;
            EndCurrentWins();
        }

        protected void ShowAllWins()
        {
            _ShowingNextWinCallback?.CancelTimer();
            _ShowingNextWinCallback = null;

            if (NoMoreWins)
            {
                EndCurrentWins();
                return;
            }

            // The next win starts immediately, and ShowAllWins is called again after that win's
            // dispatcher duration.
            _ShowingNextWinCallback = new TimedCallback(StartWin(NextWin), ShowAllWins, null, TimedCallback.CallbackLevel.Game);
        }

        protected TimeSpan StartWin(BaseWin win)
        {
            InformReelsetOfWinStart(win);
            var dispatcher = PickWinDispatcher(win);
            _ActiveDispatchers.Add(dispatcher);
            return dispatcher.Duration;
        }

        protected virtual void InformReelsetOfWinStart(BaseWin win)
        {
            var numReels = _OwnerReelset.GetReels().Length;
            var symbolStates = new bool[numReels][];
            for (var rc = 0; rc < numReels; rc++)
            {
                // Builds a highlight grid with one row of flags per reel, sized to that reel's
                // window height.
                symbolStates[rc] = new bool[_OwnerReelset.GetReel(rc).WindowHeight];
            }
            var lineWin = win as LineWin;
            if (lineWin != null)
            {
                var line = NativeGame.Connector.GetWinline(lineWin.WinLine);
                for (var rc = 0; rc < numReels; rc++)
                {
                    // For a line win only the first SymbolCount reels are marked, at the row the
                    // winline gives. For example, SymbolCount 3 with line [1,0,2,…] marks rows 1,
                    // 0 and 2 on reels 0 to 2. Any other win type highlights nothing.
                    if (rc < lineWin.SymbolCount) symbolStates[rc][line[rc]] = true;
                }
            }

            _OwnerReelset.StopSymbolHighlight();
            _OwnerReelset.SetSymbolHighlight(symbolStates, true, true);
        }

        protected virtual WinDispatcher PickWinDispatcher(BaseWin win)
        {
            return new WinDispatcher(_OwnerReelset, win, TimeSpan.FromSeconds(1.0));
        }

        private void OnInteract()
        {
            Cancel();
        }

        public void Cancel()
        {
            // Dispatchers skip to the total only on the first showing, when not looping and while
            // wins are still queued.
            if (_CurrentDisplayState == DisplayState.INITIAL && !_Looping && _WinsToShow.Any())
            {
                foreach (var dispatcher in _ActiveDispatchers)
                {
                    dispatcher.Skip(_TotalEndValue);
                }
            }
            _Looping = false;
            _WinsToShow.Clear();
            _ShowingNextWinCallback?.CancelTimer();
            _ShowingNextWinCallback = null;

            EndCurrentWins();
        }

        private void EndCurrentWins()
        {
            InformReelsetOfEndWins();

            _ActiveDispatchers.Where(s => s.Active).ToList().ForEach(w => w.CancelWin());
            // This counts every end of a showing until FactoryReset sets it back to zero.
            _WinShownCounter++;

            _FinishAction?.Invoke();
            // The finish action is cleared, so it runs at most once per Start or Restart.
            _FinishAction = null;

            // _TimesFinished is reset only by Start, so Finished and OnEnd run once per Start and
            // not on restarts.
            if (_TimesFinished++ == 0)
            {
                foreach (var dispatcher in _ActiveDispatchers)
                {
                    dispatcher.Finished(_TotalEndValue);
                }
                OnEnd();
            }

            _ActiveDispatchers.ForEach(s => s.Dispose());
            _ActiveDispatchers.Clear();

            // A looping restart passes no finish action and refills the stack from the available
            // wins. The cycle repeats until Pause or Cancel clears _Looping.
            if (_Looping && (_CurrentDisplayState == DisplayState.RESTARTED)) Restart(_Looping);

        }
        protected virtual void OnEnd()
        {
            // Override if you need to
        }

        protected virtual void InformReelsetOfEndWins()
        {
            _OwnerReelset.StopSymbolHighlight();
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            // Override if you need to
        }

        private void OnGameRoundStart(object obj)
        {
            FactoryReset();
        }

        public void FactoryReset()
        {
            if (_CurrentDisplayState == DisplayState.IDLE)
            {
                return;
            }
            // IDLE is set before OnInteract, so the cancel skips the dispatcher skip branch and
            // the next Start is accepted.
            _CurrentDisplayState = DisplayState.IDLE;
            _AvailableWins.Clear();
            OnInteract();
            _WinShownCounter = 0;
        }

        public override void Dispose()
        {
            base.Dispose();
            EventsService.UnHookEvent(SlotEvents.GameRoundStarted, OnGameRoundStart);
        }
    }

    /// <summary>
    /// Pairs a reel set with a win object.
    /// </summary>
    public struct WinData
    {
        public ReelSet ReelSet;
        public Symbol[] AffectedSymbols { get { return null; }}
        public BaseWin WinObject;
    }
}
