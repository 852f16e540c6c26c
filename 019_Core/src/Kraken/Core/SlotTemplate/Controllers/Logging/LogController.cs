/*
 * Builds a text log for each round from game events and reel windows, and writes matching lines to
 * the platform logger. Init hooks credit-change and button-press events and records the starting
 * credit. The internal round methods append event lines to a shared StringBuilder, which
 * LogEndGame empties, so GetLog returns only the round in progress. A PlayerJouneryLogger, created
 * by an overridable factory in the constructor, keeps a separate summary that GetPlayerJourney
 * exposes. Subclasses can change the marker strings and handlers through the virtual members.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Kraken.Core.ErrorManagement;
using Kraken.Core.Events;
using Kraken.Core.Events;
using Pal = Kraken.Core.Events.Defined.Pal;
using Kraken.Core.Input;
using Kraken.Core.Platform;
using Kraken.Core.SlotTemplate.Stats;

namespace Kraken.Core.SlotTemplate.Controllers.Logging
{
    public class LogController : Object
    {
        /// <summary>
        /// Text of the current round; AddToLog, LogWindow and AddReelKey append to it and
        /// LogEndGame clears it.
        /// </summary>
        private readonly StringBuilder _CurrentLog = new StringBuilder();

        /// <summary>
        /// Static, so it is shared by every instance: button names added here are not logged when
        /// pressed.
        /// </summary>
        private static readonly List<string> _ButtonNameIgnoreList = new List<string>();

        protected PlayerJouneryLogger PlayerJourney { get; }

        /// <summary>
        /// Each entry starts on its own line because a newline is prefixed.
        /// </summary>
        protected virtual void AddToLog(string log)
        {
            _CurrentLog.Append("\n" + log);
        }

        /// <summary>
        /// Last credit seen; OnCreditChange compares against it to log the direction and size of
        /// each change.
        /// </summary>
        protected Currency _CurrentCredit;

        protected virtual string PlatformStart { get; } = "**** START GAME ROUND ****";

        protected virtual string PlatformEnd { get; } = "**** END GAME ROUND ****";

        protected virtual string PlatformGambleEnter { get; } = "**** ENTER GAMBLE ****";

        protected virtual string PlatformGambleExit { get; } = "**** EXIT GAMBLE ****";

        public LogController()
        {
            // This is a virtual call from the constructor, so an override runs before the
            // subclass's own constructor body.
            PlayerJourney = CreatePlayerJounrJouneryLogger();
        }

        protected virtual PlayerJouneryLogger CreatePlayerJounrJouneryLogger()
        {
            return new PlayerJouneryLogger();
        }

        public void Init()
        {
            PlayerJourney?.Init();

            EventsService.HookEvent(Pal.OnCreditChange, OnCreditChange);
            EventsService.HookEvent(Kraken.Core.Events.Defined.Input.ButtonPressed, OnButtonPressed);
           
            // Seeds _CurrentCredit from the bank, so later change events are measured from it.
            OnCreditChange(PalGateway.ActivePal.GetCreditBank());
        }

        internal virtual void LogGameRound(ISlotGameStats statsObject, Currency stake)
        {
            Logger.Log(Logger.LogType.PLATFORM, PlatformStart);
            AddToLog("Event: Game Round Start");
        }

        internal virtual void EnterGamble(ISlotGameStats statsObject)
        {
            Logger.Log(Logger.LogType.PLATFORM, PlatformGambleEnter);
            AddToLog("Event: Enter Gamble");
        }

        internal virtual void LogGambleRound(Currency staked, Currency gambleTo, Currency saved, bool redToWin, bool won)
        { }

        internal virtual void ExitGamble(ISlotGameStats statsObject, Currency postGambleWinnings)
        {
            Logger.Log(Logger.LogType.PLATFORM, PlatformGambleExit);
            AddToLog("Event: Exit Gamble");
        }

        internal virtual void LogEndGame(Currency winnings)
        {
            Logger.Log(Logger.LogType.PLATFORM, PlatformEnd);
            AddToLog("Event: End of Game Round");
            // Clears the round text after the end marker, so GetLog called after this returns
            // nothing of the ended round.
            _CurrentLog.Clear();
        }

        /// <summary>
        /// window is indexed [reel][row], and the row count is taken from the first reel. Cells in
        /// a row are joined with '|'; for example, reels A, K and Q in row 0 give "A|K|Q". Each row
        /// goes to the round text ending with a newline, and to the platform logger as a single
        /// line.
        /// </summary>
        public virtual void LogWindow(char[][] window, bool freespins = false)
        {
            var reels = window.Length;
            var rows = window[0].Length;

            var freespinsString = freespins ? "Freespins " : "";

            Logger.Log(Logger.LogType.PLATFORM, freespinsString + "Reel Window:");

            var line = "";
            for (int row = 0; row < rows; row++)
            {
                for (int reel = 0; reel < reels; reel++)
                {
                    if (reel < reels - 1)
                    {
                        _CurrentLog.AppendFormat("{0}|", window[reel][row]);
                        line += $"{window[reel][row]}|";
                    }
                    else
                    {
                        _CurrentLog.Append(window[reel][row]);
                        line += $"{window[reel][row]}";
                    }
                }
                _CurrentLog.Append("\n");
                Logger.Log(Logger.LogType.PLATFORM, line ?? "");
                line = "";
            }
        }

        public virtual void AddReelKey(object obj = null)
        {
            _CurrentLog.Append(
                "\n \nWindow Key:\nT=EXAMPLE\nJ=EXAMPLE\nQ=EXAMPLE\nK=EXAMPLE\nA=EXAMPLE\nS=EXAMPLE\nF=EXAMPLE\nW=EXAMPLE");
            var line = "Window Key: T=EXAMPLE, J=EXAMPLE, Q=EXAMPLE, K=EXAMPLE, A=EXAMPLE, S=EXAMPLE, F=EXAMPLE, W=EXAMPLE";
            Logger.Log(Logger.LogType.PLATFORM, line ?? "");
        }

        public virtual void AddFreespinsReelKey(object obj = null)
        { }

        /// <summary>
        /// Ignores null. When credit differs, logs the absolute difference together with the
        /// previous and new values in GBP format, then stores the new value. Equal credit logs
        /// nothing.
        /// </summary>
        protected virtual void OnCreditChange(object obj = null)
        {
            if (obj == null) return;
            var newCredit = (Currency)obj;

            var diff = (Currency)Math.Abs((long)newCredit - (long)_CurrentCredit);

            if (newCredit == _CurrentCredit) return;
            if (newCredit > _CurrentCredit)
            {
                Logger.Log(Logger.LogType.PLATFORM,
                    "System Credit changed - increased=" + diff.ToString(Currency.SupportedRegion.GBP) + ", prev=" +
                    _CurrentCredit.ToString(Currency.SupportedRegion.GBP) + ", new=" +
                    newCredit.ToString(Currency.SupportedRegion.GBP));
            }
            else if (newCredit < _CurrentCredit)
            {
                Logger.Log(Logger.LogType.PLATFORM,
                    "System Credit changed - decreased=" + diff.ToString(Currency.SupportedRegion.GBP) + ", prev=" +
                    _CurrentCredit.ToString(Currency.SupportedRegion.GBP) + ", new=" +
                    newCredit.ToString(Currency.SupportedRegion.GBP));
            }
            _CurrentCredit = newCredit;
        }

        /// <summary>
        /// Each name is stored only once; repeated names are skipped.
        /// </summary>
        public static void IgnoreButtonName(string buttonName)
        {
            if (_ButtonNameIgnoreList.Contains(buttonName))
                return;
            _ButtonNameIgnoreList.Add(buttonName);
        }
        /// <summary>
        /// Skips null buttons, INACTIVE or OFF buttons and ignored names before logging the press.
        /// </summary>
        protected virtual void OnButtonPressed(object obj = null)
        {
            var button = (Button) obj;
            if (button == null) return;
            if (button.State == Button.ButtonState.INACTIVE || button.State == Button.ButtonState.OFF) return;
            var buttonName = button.Name;
            if (_ButtonNameIgnoreList.Contains(buttonName))
                return;
            Logger.Log(Logger.LogType.PLATFORM, "Button Pressed : " + buttonName);
        }

        internal string GetLog()
        {
            return _CurrentLog.ToString();
        }

        internal string GetPlayerJourney()
        {
            // Returns null when there is no journey logger.
            return PlayerJourney?.GetLog();
        }

        public override void Dispose()
        {
            _Disposed = true;
            // Disposing the journey logger unhooks its event handlers.
            PlayerJourney?.Dispose();
        }
    }
}
