using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using Kraken.Core.Assets;
using Kraken.Core.Audio;
using Kraken.Core.Debugging;
using Kraken.Core.ErrorManagement;
using Kraken.Core.ErrorManagement.Exceptions;
using Kraken.Core.Events;
using Kraken.Core.Events;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Interfaces;
using Kraken.Core.Graphics.Shaders;
using Kraken.Core.GameLogic.Misc;
using Kraken.Core.GameLogic.States;
using Kraken.Core.Input;
using Kraken.Core.Language;
using Kraken.Core.Layout;
using Kraken.Core.Platform;
using Kraken.Core.Platform.Analytics;
using static Kraken.Core.Platform.Currency;
using Kraken.Core.Platform.IAP;
using Kraken.Core.Social;
using Kraken.Core.Sys;

namespace Kraken.Core.GameLogic
{
    /// <summary>
    /// Main game core to derive from for a new RGS. Init(), LoadContent() and PostLoadContent() are the key functions to override.
    /// Others include Dispose() and IsDisposed() which are overridable and are necessary just in case any derived classes need to tidyup.
    /// For best results make sure to call the base version of these function on whichever is overloaded.
    /// </summary>
    public abstract partial class GameCore : IDisposable
    {
        #region Variables
        /// <summary>
        /// Flags the primary engine to run in debug mode(slower but full debug information.
        /// </summary>
        private static bool _Debug;

        /// <summary>
        /// Flags that unhandled exceptions causing disposal should be raised in the IDE
        /// rather than cause graceful disposal.
        /// </summary>
        private static bool _RaiseExceptions;

        /// <summary>
        /// Singleton object.
        /// </summary>
        private static GameCore _Singleton;

        /// <summary>
        /// Flag denoting whether this instance has completed inital init cycle.
        /// </summary>
        private static bool _HasInit;

        /// <summary>
        /// Flag denoting whether this instance has completed content load cycle.
        /// </summary>
        private static bool _HasLoaded;

        /// <summary>
        /// Static Lock object to protect the whole gameengine.
        /// </summary>
        private static readonly ReaderWriterLockSlim _ClassLock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);

        /// <summary>
        /// Game specified name of the currency to use.
        /// </summary>
        protected static SupportedRegion _ActiveCurrencyType = SupportedRegion.CREDITS;

        /// <summary>
        /// Stopwatch object denoting the length of a game frame.
        /// </summary>
        private static Stopwatch _FrameTimer;

        /// <summary>
        /// Set by Run when the engine value HasFirstLaunched is missing or false. That value is
        /// then written as true, so the flag holds for one run only.
        /// </summary>
        private bool _FirstLaunch;

        /// <summary>
        /// Internal registry for all the game objects loaded
        /// </summary>
        private static readonly Dictionary<string, GameObject> _RegisteredGameObjects = new Dictionary<string, GameObject>();

        /// <summary>
        /// Specifies whether debug or release build
        /// </summary>
        public static bool PublicBuild { get; private set; }

        /// <summary>
        /// Internal ms timer used for the main loop.
        /// </summary>
        private Stopwatch _InternalLoopTimer;

        /// <summary>
        /// Flag denoting whether this instance has been disposed from existance
        /// </summary>
        private bool _IsDisposed;

        /// <summary>
        /// Flag denoting whether this GameCore main loop is still running
        /// </summary>
        private bool _IsRunning;

        /// <summary>
        /// Managed thread ID of the thread running the main loop
        /// </summary>
        internal int GameCoreThreadID;

        /// <summary>
        /// Length of time between game frames in miliseconds
        /// </summary>
        public static float MAIN_LOOP_MS = 16.666666f; //Calculated for 60 fps, use 22.222221f for 45 fps;

        /// <summary>
        /// Set by the constructor. When true, InitaliseSystemIncludes swaps in dummy graphics and
        /// audio types.
        /// </summary>
        private static bool _Headless = false;

        /// <summary>
        /// Specifies whether the engine runs headless, using dummy graphics and audio backends
        /// </summary>
        public static bool Headless { get { return _Headless; } }

        /// <summary>
        /// Multiplier applied to the elapsed frame time passed to the game systems
        /// </summary>
        public float EngineSpeedMultiplier { get; set; } = 1f;

        /// <summary>
        /// The current Gamemode of this engine instance, this cannot be changed after GameCore has started
        /// </summary>
        public static GameMode CurrentGameMode
        {
            // _HasInit becomes true in Run after content has loaded, and Dispose clears it. The
            // mode can be set during Init and LoadContent, and again after disposal.
            get { return _CurrentGameMode; }
            set
            {
                if (_HasInit)
                    throw new InvalidOperationException("Gamemode cannot be changed after it has been started");
                _CurrentGameMode = value;
            }
        }

        /// <summary>
        /// Run and StartupGraphics branch on this value for frame rate, unblocking, social startup
        /// and first-render handling.
        /// </summary>
        private static GameMode _CurrentGameMode = GameMode.DESKTOP;

        /// <summary>
        /// Time that has elapsed between the current and previous frames in ticks
        /// </summary>
        public static long TicksElapsed { get; private set; }
        #endregion

        /// <summary>
        /// The platforms and environments the engine can run in
        /// </summary>
        public enum GameMode
        {
            /// <summary>
            /// ANDROID and IOS lower the loop to about 45 fps and start social services. VIDEOBET
            /// leaves screen unblocking to the game. SGI and OGAPI keep updating the platform while
            /// blocked.
            /// </summary>
            DESKTOP = 0,
            VIDEOBET = 1,
            ANDROID = 2,
            IOS = 3,
            SGI = 4,
            SGI_SIM = 5,
            OGAPI = 6
        }
    }
}
