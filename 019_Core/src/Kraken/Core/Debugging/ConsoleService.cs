/*
 * Draws an on-screen log console. Init creates a translucent background sprite and 55 text rows,
 * sizes them to the chosen window, and hooks Logger so that each logged message arrives in
 * HandelLog and is pushed onto the top row by AddLine. The rows act as a scrolling buffer: index 0
 * holds the newest line, older lines move down one row per message, and the oldest falls off.
 * Update toggles visibility when F12 is released. Every state change runs under one lock, and
 * after StaticDispose the disposed flag makes each entry point return early until Init runs again.
 */
using System;
using Kraken.Core.Assets;
using Kraken.Core.ErrorManagement;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Input;

namespace Kraken.Core.Debugging
{
    /// <summary>
    /// Provides a console service that can be injected into our game
    /// Will hook onto Logger.Log's for spying and should be enabled or disabled accordingly as needed
    /// </summary>
    public static class ConsoleService
    {
        /// <summary>
        /// Row count of both the text buffer and the text printers. At 18 pixels per row the text
        /// spans 990 pixels down from the window's top edge.
        /// </summary>
        private const int LINES = 55;
        private static Sprite _Background;
        private static TextPrinter[] _ConsoleText;

        /// <summary>
        /// Id of the window used for layout. It stays 0 until SetRenderWindow changes it, so Init
        /// lays the console out over window 0.
        /// </summary>
        private static int _WindowID;

        private static bool _Visible;
        /// <summary>
        /// Set by StaticDispose and cleared by Init. While it is set, every method that checks it
        /// returns without touching the freed sprites.
        /// </summary>
        private static bool _Disposed;

        /// <summary>
        /// Text and colour for each row, kept parallel to _ConsoleText so the history can be
        /// shifted and then copied into the printers on each new line.
        /// </summary>
        private static string[] _ScreenContents;
        private static Colour[] _ScreenContentsColour;

        // Should we include logs of a certain type
        private static bool _LogShowDebug = true;
        private static bool _LogShowNotice = true;

        private static readonly object _LockingObject = new object();

        /// <summary>
        /// Set up our console
        /// </summary>
        internal static void Init()
        {
            lock (_LockingObject)
            {
                // Cleared first so that AdjustRendering, HandelLog and AddLine work again after an
                // earlier StaticDispose.
                _Disposed = false;

                _Background = new Sprite("System/WhitePixel") { Z = 99998 };

                // Set up our graphics
                _ConsoleText = new TextPrinter[LINES];
                _ScreenContents = new string[LINES];                       // A buffer for the console
                _ScreenContentsColour = new Colour[LINES];

                for (int i = 0; i < LINES; i++)
                {
                    _ConsoleText[i] = new TextPrinter(9999, TextureManager.GetDebugFontAddress(), null) { Z = 99999 };
                    _ScreenContents[i] = "";       // Setup buffer
                    _ScreenContentsColour[i] = Colour.White;
                }
                // Needs the background and every printer created above, since it sizes and places
                // all of them.
                AdjustRendering();

                // From here on, each Logger.Log call runs HandelLog on the caller's thread, before
                // Logger applies its own DEBUG and NOTICE filters.
                Logger.HookLogEvent(HandelLog);
            }
        }

        /// <summary>
        /// Sets the window we should render ourselves over
        /// </summary>
        /// <param name="id"></param>
        public static void SetRenderWindow(int id)
        {
            lock (_LockingObject)
            {
                if (_Disposed)
                    return;

                // An id with no window is refused before it is stored, so AdjustRendering never
                // looks up a missing window through this path.
                if (GraphicsManager.GetWindow(id) == null)
                    throw new ArgumentOutOfRangeException(nameof(id));

                _WindowID = id;
                AdjustRendering();
            }
        }

        /// <summary>
        /// Change if notice logs should display inside the console
        /// </summary>
        /// <param name="visible"></param>
        public static void LogNoticeVisiblity(bool visible)
        {
            lock (_LockingObject)
                _LogShowNotice = visible;
        }

        /// <summary>
        /// Change if debug logs should display inside the console
        /// </summary>
        /// <param name="visible"></param>
        public static void LogDebugVisiblity(bool visible)
        {
            lock (_LockingObject)
                _LogShowDebug = visible;
        }

        /// <summary>
        /// Maps each log type to a row colour. DEBUG and NOTICE are also gated by the two
        /// visibility flags, and PLATFORM falls through to default and is never shown.
        /// </summary>
        private static void HandelLog(Logger.LogType type, string message)
        {
            lock (_LockingObject)
            {
                if (_Disposed)
                    return;

                switch (type)
                {
                    case Logger.LogType.WARNING:
                        AddLine(message, new Colour(1f, 0.7f, 0.3f));
                        break;

                    case Logger.LogType.ERROR:
                        AddLine(message, new Colour(1f, 0.2f, 0.2f));
                        break;

                    case Logger.LogType.DEBUG:
                        if (_LogShowDebug)
                            AddLine(message, new Colour(0.9f, 0.9f, 1f));
                        break;

                    case Logger.LogType.NOTICE:
                        if (_LogShowNotice)
                            AddLine(message, new Colour(0.8f, 0.8f, 0.8f));
                        break;

                    case Logger.LogType.CRITICAL:
                        AddLine(message, new Colour(0.9f, 0f, 0f));
                        break;

                    default:
                        break;
                }
            }
        }

        internal static void Update(TimeSpan timeSinceUpdate)
        {
            // Reacts only on key release, so holding F12 down toggles the console once.
            if (Keyboard.IsKeyReleased(Keyboard.Key.F12))
            {
                // Toggle visiblity
                SetVisiblity(!_Visible);
            }
        }

        /// <summary>
        /// Add a line to the console
        /// </summary>
        /// <param name="line"></param>
        public static void AddLine(string line)
        {
            AddLine(line, Colour.White);
        }

        public static void AddLine(string line, Colour lineColour)
        {
            // Line breaks become NUL characters so each message stays on one row. A null line
            // throws here, before the lock is taken.
            line = line.Replace('\n', '\0');

            lock (_LockingObject)
            {
                if (_Disposed)
                    return;

                // Shifts from the bottom up so each row is copied before it is overwritten, and
                // the previous last row is dropped. For example, rows A,B,C plus new line N give
                // N,A,B.
                for (int i = LINES - 1; i > 0; i--)
                {
                    _ScreenContents[i] = _ScreenContents[i - 1];
                    _ScreenContentsColour[i] = _ScreenContentsColour[i - 1];
                }

                _ScreenContents[0] = line;
                _ScreenContentsColour[0] = lineColour;

                for (int i = 0; i < LINES; i++)
                {
                    // StaticDispose nulls the printer slots, so null slots are skipped.
                    if (_ConsoleText[i] == null)
                        continue;

                    _ConsoleText[i].Text = _ScreenContents[i];
                    _ConsoleText[i].Colour = _ScreenContentsColour[i];
                }
            }
        }

        /// <summary>
        /// Set the visibility of our console
        /// </summary>
        /// <param name="visible"></param>
        public static void SetVisiblity(bool visible)
        {
            lock (_LockingObject)
            {
                if (_Disposed)
                    return;

                // Unchanged visibility returns early and leaves the sprites alone.
                if (visible == _Visible)
                    return;

                _Visible = visible;

                if (_Background != null)
                    _Background.Visible = _Visible;

                if (_ScreenContents == null)
                    return;

                for (int i = _ConsoleText.Length - 1; i >= 0; i--)
                    _ConsoleText[i].Visible = _Visible;
            }
        }

        private static void AdjustRendering()
        {
            lock (_LockingObject)
            {
                if (_Disposed)
                    return;

                // The background covers the window's full target rectangle. Its grey colour with
                // 0.7 alpha leaves the game partly visible behind it.
                _Background.Width = GraphicsManager.GetWindow(_WindowID).GetTargetSize().Width;
                _Background.Height = GraphicsManager.GetWindow(_WindowID).GetTargetSize().Height;

                _Background.X = GraphicsManager.GetWindow(_WindowID).GetTargetSize().X;
                _Background.Y = GraphicsManager.GetWindow(_WindowID).GetTargetSize().Y;
                _Background.Colour = new Colour(0.3f, 0.3f, 0.3f, 0.7f);

                for (int i = 0; i < LINES; i++)
                {
                    _ConsoleText[i].Width = _Background.Width;
                    _ConsoleText[i].X = _Background.X;
                    // Row i sits 18 pixels below row i-1, so index 0, the newest line, is at the
                    // top.
                    _ConsoleText[i].Y = _Background.Y + i * 18;
                }
            }
        }

        /// <summary>
        /// Free up resources - before we close the game
        /// </summary>
        internal static void StaticDispose()
        {
            lock (_LockingObject)
            {
                // Unhooked first so that no log arrives while the sprites are being freed.
                Logger.UnHookLogEvent(HandelLog);

                // Set before anything is freed, so every later call that checks it under the lock
                // returns early.
                _Disposed = true;

                if (_ConsoleText != null)
                {
                    for (int i = 0; i < LINES; i++)
                    {
                        if (_ConsoleText[i] != null)
                        {
                            _ConsoleText[i].Dispose();
                            _ConsoleText[i] = null;
                        }

                        // Clear down our console buffer as well
                        _ScreenContents[0] = null;
                    }
                }

                if (_Background == null)
                    return;

                _Background.Dispose();
                _Background = null;
            }
        }
    }
}
