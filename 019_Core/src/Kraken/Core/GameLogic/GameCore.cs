using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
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
using Kraken.Core.Debugging.Dummy.Graphics;
using Kraken.Core.Debugging.Dummy.Audio;
using GameCoreEvents = Kraken.Core.Events.Defined.GameCore;
using GraphicsEvents = Kraken.Core.Events.Defined.Graphics;

namespace Kraken.Core.GameLogic
{
    /// <summary>
    /// Main game core to derive from for a new RGS. Init(), LoadContent() and PostLoadContent() are the key functions to override.
    /// Others include Dispose() and IsDisposed() which are overridable and are necessary just in case any derived classes need to tidyup.
    /// For best results make sure to call the base version of these function on whichever is overloaded.
    /// </summary>
    public abstract partial class GameCore : IDisposable
    {
        #region Constructor

        /// <summary>
        /// Gamecore constructor.
        /// </summary>
        /// <param name="appID">App unique ID application identification for this game.</param>
        /// <param name="debugMode">Debug mode, runs in a more debug friendly environment including console logging.</param>
        /// <param name="raiseExceptions">Flags that unhandled exceptions causing disposal should be raised in the IDE rather than cause graceful disposal.</param>
        protected GameCore(Guid appID, bool debugMode = false, bool raiseExceptions = false, bool publicBuild = false, bool headless = false)
        {
			// Stored before the appID check. InitaliseSystemIncludes reads it later, during Run.
			_Headless = headless;

            if (appID == Guid.Empty)
                throw new ArgumentException("A Guid must be specified for the application", "appID");
            PublicBuild = publicBuild;
            AppGuid = appID;

            _ClassLock.EnterWriteLock();

            Logger.LogDebug("GameCore instance created");

            _Debug = debugMode;
            // In a public build exceptions are never raised, whatever the argument says.
            _RaiseExceptions = raiseExceptions & !PublicBuild;

            // Only one instance may exist. Dispose clears _Singleton, after which a new core can
            // be constructed.
            if (_Singleton == null)
            {
                _Singleton = this;
                _IsDisposed = false;
            }
            else
                throw new LoggedException("Only one instance of GameCore can exist per project");

            EventsService.DefineEvent(GameCoreEvents.PreFirstFrameDraw, EventsService.EventType.ENGINE);
            EventsService.DefineEvent(GraphicsEvents.OnGraphicsManagerInitialised, EventsService.EventType.ENGINE);

            // OnExit may survive from earlier setup, so it is only defined when absent.
            if (!EventsService.IsEventRegistered(GameCoreEvents.OnExit))
                EventsService.DefineEvent(GameCoreEvents.OnExit, EventsService.EventType.ENGINE);

            _ClassLock.ExitWriteLock();
        }

        /// <summary>
        /// Specifies the AppId as a globaly unique identifier for the particular slot game
        /// </summary>
        public Guid AppGuid { get; private set; }
        #endregion

        #region Overridable Functions
        /// <summary>
        /// Called once the first services are up, return false to abort startup.
        /// </summary>
        protected abstract bool Init();

        /// <summary>
        /// Called after graphics startup to load the game's content, return false on failure.
        /// </summary>
        protected abstract bool LoadContent();

        /// <summary>
        /// Called after loading has completed and the platform has been told so, return false on failure.
        /// </summary>
        protected abstract bool PostLoadContent();
        #endregion


        #region Public Functions
        #region Properties
        /// <summary>
        /// Used for all game types. Just in case derived cores want to do something on the first launch(since last data dir creation) of the app.
        /// </summary>
        public bool FirstLaunch
        {
            get
            {
                if (CurrentGameMode == GameMode.VIDEOBET)
                    throw new NotSupportedException("Whether this is a first launch or not should not be of any use to a videobet game");
                return _FirstLaunch;
            }
        }

        /// <summary>
        /// Specifies whether the gamecore is in debug mode or not
        /// </summary>
        public static bool Debug { get { return _Debug; } }

        /// <summary>
        /// Specifies whether the gamecore has completed loading and is ready for interaction.
        /// </summary>
        public static bool HasLoaded { get { return _HasLoaded; } }

        /// <summary>
        /// Specifies whether the gamecore has completed first part of intialise() and is ready for interaction.
        /// </summary>
        public static bool HasInit { get { return _HasInit; } }
        #endregion


        #region GameCore Control Functions
        /// <summary>
        /// Use to dispose and deallocate the entire GameCore.
        /// Make sure to call the base version of this function after any derivitive cores, if overriding to add custom disposal logic.
        /// </summary>
        public virtual void Dispose()
        {
            Logger.Log(Logger.LogType.WARNING, "Engine Disposing");

            // Dispose runs at most once per instance. A second call, or a call with no singleton,
            // releases the lock and returns.
            _ClassLock?.EnterWriteLock();
            if (_Singleton == null)
            {
                _ClassLock?.ExitWriteLock();
                return;
            }

            if (_IsDisposed)
            {
                _ClassLock?.ExitWriteLock();
                return;
            }


            // _IsRunning is cleared first so the main loop stops at its next check. Clearing
            // _HasInit lets CurrentGameMode be set again.
            _IsDisposed = true;
            _IsRunning = false;
            _HasInit = false;

            // OnExit fires before any service is torn down, while its listeners can still reach
            // them.
            EventsService.TriggerEvent(GameCoreEvents.OnExit, null);
            EventsService.UnDefineEvent(GameCoreEvents.OnExit);

            ShaderManager.StaticDispose();
            GraphicsManager.StaticDispose();

            DataManager.StaticDispose();

            Thread.Sleep(30);

            PalGateway.ActivePal?.Uninitialise();

            LayoutIo.StaticDispose();

            _RegisteredGameObjects.Clear();

            _InternalLoopTimer = null;

            if (_Debug)
                ConsoleService.StaticDispose();
            if (_Debug)
                DebugController.StaticDispose();
            if (_Debug)
                SystemMonitor.StaticDispose();
            if (_Debug)
                LayoutAdjuster.StaticDispose();

            PurchaseManager.Instance.Dispose();
            SocialManager.StaticDispose();

            TextureManager.StaticDispose();

            AudioService.Instance.Dispose();
            VolumeControl.StaticDispose();
            TimedCallbackManager.StaticDispose();
            UpdateService.StaticDispose();
            GameStateService.StaticDispose();
            InputManager.StaticDispose();
            EventsService.StaticDispose();

            Logger.Log(Logger.LogType.WARNING, "Engine Disposed\n\n");

            DeInitaliseSystemIncludes();

            // The singleton is cleared only after every service is gone, and while the lock is
            // still held.
            _Singleton = null;
            _ClassLock.ExitWriteLock();
        }

        /// <summary>
        /// Specifies whether the gamecore has been disposed(Called dispose()) or not.
        /// </summary>
        /// <returns></returns>
        public virtual bool IsDisposed()
        {
            return _IsDisposed;
        }

        /// <summary>
        /// Specifies whether the gamecore has is running.
        /// </summary>
        /// <returns></returns>
        public virtual bool IsRunning()
        {
            return _IsRunning;
        }

        #endregion

        #region Game Object registration functions

        /// <summary>
        /// Registers an instance of gameObject to appear in the instance of core, Can be found by other GameObjects in the system
        /// </summary>
        /// <param name="gameObject">The object to be registered</param>
        internal static void RegisterGameObject(GameObject gameObject)
        {
            if (_RegisteredGameObjects == null)
            {
                Logger.Log(Logger.LogType.WARNING, "Update Service instructed to register a game object, however Update service not ready");
                return;
            }
            // Names are the registry key. Dictionary.Add throws on a duplicate name.
            _RegisteredGameObjects.Add(gameObject.Name, gameObject);
            // Paused objects are kept out of the update service. UnRegisterGameObject mirrors this
            // check, so the pause state should match at both calls.
            if (!gameObject.IsUpdatePaused())
                UpdateService.RegisterUpdateableObject(gameObject);
        }

        /// <summary>
        /// Checks GameCore to see if a game object with this name is registered
        /// </summary>
        /// <param name="name">Name to check for</param>
        /// <returns>True if this instance of GameCore contains this name</returns>
        public static bool IsGameObjectRegistered(string name)
        {
            return _RegisteredGameObjects.ContainsKey(name);
        }

        /// <summary>
        /// Checks GameCore to see if a instance of gObject is registered
        /// </summary>
        /// <param name="gObject">The particular gameobject to check for</param>
        /// <returns>True if gObject is registered</returns>
        public static bool IsGameObjectRegistered(GameObject gObject)
        {
            return _RegisteredGameObjects.ContainsKey(gObject.Name);
        }

        /// <summary>
        /// Retrieves a registered object with a particular name
        /// </summary>
        /// <param name="name">Name to return the object of</param>
        /// <returns>The registered gameObject with name if found</returns>
        public static GameObject GetGameObject(string name)
        {
            if (!_RegisteredGameObjects.ContainsKey(name))
                return null;
            return _RegisteredGameObjects[name];
        }

        /// <summary>
        /// Retrieves a list of all the games objects of type type
        /// </summary>
        /// <param name="type">System type of the game object class type</param>
        /// <returns>All registered game objects of that type</returns>
        public static IEnumerable<GameObject> GetGameObjects(Type type)
        {
            // Matches the exact runtime type, so subclasses of type are not returned. The result
            // is a copy.
            return _RegisteredGameObjects.Values.Where(a => a.GetType() == type).ToList();
        }

        public static IEnumerable<GameObject> GetGameObjects()
        {
            // A copy, so callers can iterate while objects register or unregister.
            return new List<GameObject>(_RegisteredGameObjects.Values);
        }

        /// <summary>
        /// Unregisters a game object from GameCore
        /// </summary>
        /// <param name="gameObject"></param>
        internal static void UnRegisterGameObject(GameObject gameObject)
        {
            if (_RegisteredGameObjects == null)
            {
                Logger.Log(Logger.LogType.WARNING, "Update Service instructed to unregister a game object, however Update service not ready");
                return;
            }
            _RegisteredGameObjects.Remove(gameObject.Name);
            if (!gameObject.IsUpdatePaused())
                UpdateService.UnRegisterUpdateableObject(gameObject);
        }
        #endregion

        #region Utility functions
        /// <summary>
        /// Retrieved the single instance of this class, used for singleton behaviour
        /// </summary>
        /// <returns></returns>
        public static GameCore GetInstance()
        {
            return _Singleton;
        }
        #endregion

        #region Sys.Core

        /// <summary>
        /// Finds the platform SystemTypes classes by reflection. At least one must be present.
        /// RunClassConstructor forces each static constructor to run even though nothing references
        /// the type directly.
        /// </summary>
        public static void InitaliseSystemIncludes()
        {
            //Init platform specific version of the engine
		    var videobet = Type.GetType ("Kraken.Video.SystemTypes,Kraken.Video");
		    var legacy = Type.GetType ("Kraken.Legacy.SystemTypes,Kraken.Legacy");
		    var android = Type.GetType ("Kraken.Android.SystemTypes,Kraken.Android");
		    var ios = Type.GetType ("Kraken.IOS.SystemTypes,Kraken.IOS");

			if (videobet == null && android == null && ios == null && legacy == null)
			{
				throw new Exception ("Malformed Project");
			}

			if (videobet != null) 
			{
				RuntimeHelpers.RunClassConstructor (videobet.TypeHandle);
			}

            if (legacy != null)
            {
                RuntimeHelpers.RunClassConstructor(legacy.TypeHandle);
            }

            if (android != null) 
			{
				RuntimeHelpers.RunClassConstructor (android.TypeHandle);
			}

			if (ios != null) 
			{
				RuntimeHelpers.RunClassConstructor (ios.TypeHandle);
			}

			// These run after the platform static constructors, so in headless mode the dummy
			// types replace whatever the platform set.
			if (Headless) {
				SystemTypes.RenderEngine = typeof(Kraken.Core.Debugging.Dummy.Graphics.RenderEngine);
			}
			if (Headless) {
				SystemTypes.GraphicsWindowInstance = typeof(Kraken.Core.Debugging.Dummy.Graphics.WindowInstance);
			}
			if (Headless) {
				SystemTypes.AudioManager = typeof(Kraken.Core.Debugging.Dummy.Audio.AudioManager);
			}
			if (Headless) {
				SystemTypes.AudioPlayer = typeof(Kraken.Core.Debugging.Dummy.Audio.AudioPlayer);
			}

			//Initalise IO on the platform
			SystemTypes.IOInstance = (IIo)Activator.CreateInstance (SystemTypes.IO);

             // TextureManager starts after the IO instance has been created.
             TextureManager.StaticInit();
        }

        /// <summary>
        /// Sys.Core is disposed before the IO instance it may depend on.
        /// </summary>
        public static void DeInitaliseSystemIncludes()
        {
            Sys.Core.Dispose();
            SystemTypes.IOInstance.Dispose();
        }
        #endregion

        #region Main Loop functions
        /// <summary>
        /// Runs the main game loop and prevents further execution (blocking)
        /// </summary>
        public void Run()
        {
            // Blocks until the loop ends. Startup runs under the write lock. On any startup
            // failure the lock is released, the core is disposed and the exception is rethrown.
            _ClassLock.EnterWriteLock();
            try
            {
            InitaliseSystemIncludes();
            GraphicsManager.PreInit();
            GameCoreThreadID = Thread.CurrentThread.ManagedThreadId;

            Sys.Core.EngineInitialise();
            PrintVersionToLog();

            if (Debug)
                Logger.LogDebug("Setting Pal");
            lock (_Singleton)
                PalGateway.SetPal();
            if (Debug)
                Logger.LogDebug("Pal Set as " + PalGateway.ActivePal?.ToString());

            if (_IsDisposed)
                throw new IsDisposedException();

            _IsRunning = true;

            StartupInitialiseFirstServices();
            ProcessEngineINISettings();

            //Get data manager to determine if this game has been bootstrapped to first launch time or not
            object hasFirstLaunched = DataManager.GetEngineValue("HasFirstLaunched");
            // A null value means the flag was never stored, so this counts as a first launch.
            if (hasFirstLaunched == null || !(bool)hasFirstLaunched)
            {
                DataManager.SetEngineValue("HasFirstLaunched", true);
                _FirstLaunch = true;
            }

            if (Debug)
                Logger.LogDebug("Doing Init");
            if (_Debug)
                SystemMonitor.PreInit();
            // Init runs after the first services and INI settings are up, and before graphics
            // startup and content loading.
            if (!Init())
                throw new LoggedException("Game Core Init returned false");
            if (_Debug)
                SystemMonitor.PostInit();
            
            StartupGraphics();
            StartupLoadContent();

            // Set only after LoadContent, so CurrentGameMode can no longer change from here on.
            _HasInit = true;


            #region Service Inits
            if (Debug)
            {
                Logger.LogDebug("Console Service Init");
                ConsoleService.Init();
                ConsoleService.SetVisiblity(false);
                DebugController.Init();
                Logger.LogDebug("Console Service Init Complete");
                Logger.LogDebug("Layout Adjuster Init");
                LayoutAdjuster.Init();
                Logger.LogDebug("Layout Adjuster Init Complete");
            }

            Logger.SetThreadInfoLogging(false);
            #endregion
            if (Debug)
                Logger.LogDebug("PalGateway.ActivePal.GameLoadComplete");
            PalGateway.ActivePal.GameLoadComplete();
            if (Debug)
                Logger.LogDebug("PalGateway.ActivePal.GameLoadCompletePost");

            // The logger is pointed at the platform's directory only after the platform knows
            // loading is complete.
            Logger.Init(PalGateway.ActivePal.GetLoggingDirectory());

            StartupPostLoadContent();
            }
            catch
            {
                if (_ClassLock.IsWriteLockHeld)
                    UnLock();
                if (_Singleton != null)
                    Dispose();
                throw;
            }

            _InternalLoopTimer = new Stopwatch();
            _InternalLoopTimer.Start();
            _FrameTimer = Stopwatch.StartNew();
            // delta_ticks holds the start time of the last frame. It starts at the moment the
            // timer is created.
            long delta_ticks = _FrameTimer.Elapsed.Ticks;

            // Released before the loop. From here the lock is taken per frame.
            UnLock();

            
            // Waits for the platform to unblock, pumping BlockedUpdate so the window keeps
            // responding.
            while (PalGateway.ActivePal.IsBlocked())
            {
                if (Debug)
                    Logger.LogDebug("Waiting for pal unblock");
                GraphicsManager.BlockedUpdate(); //Force unblock
            }

            if (CurrentGameMode == GameMode.ANDROID || CurrentGameMode == GameMode.IOS)
                StartupSocial();

            //Video Bet game has to handle the un-blocking of the screen
            if (CurrentGameMode != GameMode.VIDEOBET)
                GraphicsManager.PauseRendering(false);

			//Unlock screen
			if (CurrentGameMode == GameMode.VIDEOBET)
            {
				// Toggling the blocked state on and then off is what unblocks the screen for
				// VIDEOBET.
				PalGateway.ActivePal.SetBlocked(true);
				Thread.Sleep(5);
				PalGateway.ActivePal.SetBlocked(false);
			}

            bool firstFrameComplete = false;

            if (Debug)
                Logger.LogDebug("Game Loop Starting");

            // 22.222221 ms is about 45 fps. On mobile it replaces the 60 fps default for the rest
            // of the process.
            if (CurrentGameMode == GameMode.ANDROID || CurrentGameMode == GameMode.IOS)
                MAIN_LOOP_MS = 22.222221f;

            PalGateway.ActivePal.PreLoop();
            try
            {
                while (_IsRunning)
                {
                    // TicksElapsed is not refreshed while blocked, so these updates reuse the
                    // delta of the last full frame.
                    if (PalGateway.ActivePal.IsBlocked())
                    {
                    	Lock ();
                        EventsService.Update(TimeSpan.FromTicks((long)(TicksElapsed * EngineSpeedMultiplier)), true);
                        Thread.Sleep(1);
                        GraphicsManager.ManualRender();
                        GraphicsManager.BlockedUpdate();

						if (CurrentGameMode == GameMode.SGI || CurrentGameMode == GameMode.OGAPI)
						{
							PalGateway.ActivePal.Update(TimeSpan.FromTicks(TicksElapsed));
						}

						UnLock();
						
                        continue;
                    }
                    else if (_FrameTimer.Elapsed.Ticks - delta_ticks > (long)(MAIN_LOOP_MS * TimeSpan.TicksPerMillisecond))
                        {
                            long new_ticks = _FrameTimer.Elapsed.Ticks - delta_ticks;
                            // Measured from the frame start, so the time this frame spends working
                            // counts toward the next threshold.
                            delta_ticks = _FrameTimer.Elapsed.Ticks;
                            Lock();
                            TicksElapsed = new_ticks;
                        if (_IsDisposed)
                        {
                            return;
                        }
                        if (!_IsRunning)
                            break;
                        #region Derived Instance Update
                        CheckEngineSpeedModificationKeys();

                        //Call the main internal update and render funcs
                        if (Debug)
                            DebugInternalUpdate();
                        else
                            InternalUpdate();
                        // Fires PreFirstFrameDraw once, before the first ManualRender.
                        firstFrameComplete = CheckFirstFrame(firstFrameComplete);

                        GraphicsManager.ManualRender();

                        #endregion
                        UnLock();

                    // Only these modes yield after a frame.
                    if (CurrentGameMode == GameMode.IOS || CurrentGameMode == GameMode.DESKTOP || CurrentGameMode == GameMode.ANDROID)
                        Thread.Sleep(1);

                        continue;
                    }

                    // Sleeping between threshold checks stops the loop from spinning a core at
                    // full speed.
                    Thread.Sleep(1);
                }


                Sys.Core.EngineDeInitialise();
            }
            catch (Exception e)
            {
                // Debug builds rethrow after logging. Otherwise the exception is swallowed and the
                // core is disposed below.
                if (Debug)
                {
                    Logger.Log(Logger.LogType.ERROR, "Main Loop Exception");
                    Logger.Log(Logger.LogType.ERROR, e);
                    throw;
                }
                Logger.Log(Logger.LogType.ERROR, "Main Loop Exception");
                Logger.Log(Logger.LogType.ERROR, e);
            }

            // A normal loop exit and a swallowed exception both end with disposal here.
            if (_Singleton != null)
            {
                _IsRunning = false;
                Dispose();
            }
            Logger.Deinit();
        }

	    

        private static void PrintVersionToLog()
        {
            var name = new AssemblyName(typeof(GameCore).Assembly.FullName);
            Logger.Log(Logger.LogType.WARNING, $"Powered by the Kraken Engine V{name.Version.Major}.{name.Version.Minor}.{name.Version.Build}.{name.Version.Revision}");
        }

        private void ProcessEngineINISettings()
        {
            // Only a boxed float is accepted. Any other stored type leaves the multiplier at 1.
            object value = DataManager.GetINIValue("EngineSpeedMultiplier");
            if (value is float)
                EngineSpeedMultiplier = (float)value;
        }

        /// <summary>
        /// Returns true on every call after the first. The event is undefined after it fires, so it
        /// can only fire once.
        /// </summary>
        private static bool CheckFirstFrame(bool firstFrameComplete)
        {
            if (firstFrameComplete)
                return true;

            firstFrameComplete = true;

            EventsService.TriggerEvent(GameCoreEvents.PreFirstFrameDraw, null);
            EventsService.UnDefineEvent(GameCoreEvents.PreFirstFrameDraw);

            return firstFrameComplete;
        }

        /// <summary>
        /// One key per frame. PAGE_UP multiplies by 1.1 and PAGE_DOWN by 0.9, which do not cancel
        /// out: 1 × 1.1 × 0.9 = 0.99. END freezes game time and HOME restores normal speed.
        /// </summary>
        private void CheckEngineSpeedModificationKeys()
        {
            if (Keyboard.IsKeyReleased(Keyboard.Key.PAGE_UP))
            {
                EngineSpeedMultiplier *= 1.1f;
                return;
            }

            if (Keyboard.IsKeyReleased(Keyboard.Key.PAGE_DOWN))
            {
                EngineSpeedMultiplier *= .9f;
                return;
            }

            if (Keyboard.IsKeyReleased(Keyboard.Key.END))
            {
                EngineSpeedMultiplier = 0f;
                return;
            }

            if (Keyboard.IsKeyReleased(Keyboard.Key.HOME))
            {
                EngineSpeedMultiplier = 1f;
            }
        }

        private void StartupSocial()
        {
            Logger.LogDebug("Loading Achievements");
            SocialManager.LoadAchievements();

            AnalyticsManager.LogEvent(_FirstLaunch ? "FirstLaunch" : "Launch", null);
        }

        private static void StartupGraphics()
        {
            Logger.LogDebug("Shader Manager Init");

            ShaderManager.StaticInit();

            Logger.LogDebug("Shader Manager Init Complete");
            // The game may start graphics itself inside Init. If it hasn't, it is started here
            // with a warning.
            if (!GraphicsManager.HasInit())
            {
                GraphicsManager.StaticInit();
                Logger.Log(Logger.LogType.WARNING, "Graphics manager not init by developer during GameCore.init");
            }
            EventsService.TriggerEvent(GraphicsEvents.OnGraphicsManagerInitialised, null);

            if (CurrentGameMode == GameMode.VIDEOBET) //Bugfix necessary for Videobet games, order matters
            {
                // Each window renders an empty sprite list ten times before rendering is unpaused.
                for (int i = 0; i < 10; ++i)
                {
                    foreach (IWindowInstance window in GraphicsManager.GetWindows())
                    {
                        window.GetRenderEngine().Render(new LinkedList<Kraken.Core.Graphics.Sprites.Sprite>());
                    }
                }
            }
            GraphicsManager.BlockedUpdate();
            Logger.LogDebug("Renderers no longer paused");
            if (CurrentGameMode == GameMode.VIDEOBET)
                GraphicsManager.PauseRendering(false); //Order of rendering is crazy, actual non-paused report comes here not above
        }

        private static void StartupInitialiseFirstServices()
        {

            if (Debug)
                Logger.LogDebug("DataManager Init");
            DataManager.StaticInit();
            if (Debug)
                Logger.LogDebug("DataManager Init Complete");

            if (Debug)
                Logger.LogDebug("InputManager Init");
            InputManager.StaticInit();
            if (Debug)
                Logger.LogDebug("InputManager Init Complete");

            if (Debug)
                Logger.LogDebug("Pal Class: " + (PalGateway.ActivePal == null ? "null" : PalGateway.ActivePal.ToString()));
            // The platform is initialised after data and input, and before language, states,
            // textures and audio.
            PalGateway.ActivePal.Initialise();

            // A name the host has already given the thread is kept.
            if (string.IsNullOrEmpty(Thread.CurrentThread.Name))
                Thread.CurrentThread.Name = "MainThread";

            if (Debug)
                Logger.LogDebug("LanguageManager Init");
            LanguageManager.StaticInit();
            if (Debug)
                Logger.LogDebug("LanguageManager Init Complete");

            if (Debug)
                Logger.LogDebug("GameStateService Init");
            GameStateService.StaticInit();
            if(Debug)
                Logger.LogDebug("GameStateService Init complete");

            if (Debug)
                Logger.LogDebug("Create system textures");
            TextureManager.InitialiseSystemTextures();
            if (Debug)
                Logger.LogDebug("Create system textures complete");

            if (Debug)
                Logger.LogDebug("Audio Manager Init");
            AudioService.Instance.Init();
            if (Debug)
                Logger.LogDebug("Audio Manager Init Complete");

            if (Debug)
                Logger.LogDebug("VolumeControl Init");
            VolumeControl.StaticInit();
            if (Debug)
                Logger.LogDebug("VolumeControl Init Complete");

            if (Debug)
                Logger.LogDebug("LayoutIO Init");
            LayoutIo.StaticInit();
            if (Debug)
                Logger.LogDebug("LayoutIO Init Complete");

            if (Debug)
                Logger.LogDebug("PurchaseManager Init");
            PurchaseManager.Instance.Init();
            if (Debug)
                Logger.LogDebug("PurchaseManager Init Complete");

            if (Debug)
                Logger.LogDebug("Achievement Manager Init");
            SocialManager.StaticInit();
            if (Debug)
                Logger.LogDebug("Achievement Manager Init Complete");
        }

        private void StartupPostLoadContent()
        {
            Logger.LogDebug("Start Post Load Content");
            try
            {
                if (!PostLoadContent())
                    throw new LoggedException("GameCore PostLoadContent returned false");
            }
            catch (Exception e)
            {
                // With _RaiseExceptions the error escapes to Run's catch. Otherwise _IsRunning is
                // cleared, so the loop never starts, although _HasLoaded is still set below.
                if (_RaiseExceptions)
                    throw;
                Logger.Log(Logger.LogType.ERROR, "Post Load Content exception");
                Logger.Log(Logger.LogType.ERROR, e);
                _IsRunning = false;
            }
            Logger.LogDebug("End Post Load Content");
            _HasLoaded = true;
        }

        private void StartupLoadContent()
        {
            Logger.LogDebug("Start Load Content");
            try
            {
                SystemMonitor.PreLoadContent();
                if (!LoadContent())
                {
                    throw new LoggedException("GameCore LoadContent returned Failed");
                }
                var startTime = DateTime.Now;
                // Waits up to 20 seconds for layout XML to finish loading. Sleep(0) yields to
                // other threads between checks.
                while (LayoutIo.IsLoadingXML())
                {
                    Thread.Sleep(0);
                    if (DateTime.Now - startTime > TimeSpan.FromSeconds(20))
                        throw new Exception("Loading of content has waited for 20 seconds, suggesting content is missing");
                }
                SystemMonitor.PostLoadContent();
            }
            catch (Exception e)
            {
                if (_RaiseExceptions)
                    throw;
                Logger.Log(Logger.LogType.ERROR, "Load Content exception");
                Logger.Log(Logger.LogType.ERROR, e);
                _IsRunning = false;
            }
            Logger.LogDebug("End Load Content");
        }

        private void InternalUpdate()
        {
            // Game systems get the scaled time, but the platform always gets real time. For
            // example, 166666 ticks at a multiplier of 0.5 gives 83333 ticks, and at 0 game time
            // stands still while the platform keeps advancing.
            TimeSpan scaledTime = TimeSpan.FromTicks((long)(TicksElapsed * EngineSpeedMultiplier));
            PalGateway.ActivePal.Update(TimeSpan.FromTicks(TicksElapsed));

            SystemMonitor.PreUpdate();
            // Events are pumped both before and after the other systems, so events raised during
            // this frame are handled within it.
            EventsService.Update(scaledTime, false);
            GraphicsManager.Update();
            UpdateService.Update(scaledTime);
            InputManager.Update();
            AudioService.Instance.Update(scaledTime);
            GameStateService.Update();
            SystemMonitor.PostUpdate();
            EventsService.Update(scaledTime, false);
            
            if (Keyboard.IsKeyDown(Keyboard.Key.ESCAPE))
                Exit();
        }

        /// <summary>
        /// The same update as InternalUpdate, plus console and layout adjuster updates. It also
        /// logs a per-stage timing breakdown whenever the stages take longer than MAIN_LOOP_MS.
        /// </summary>
        private void DebugInternalUpdate()
        {
            
            var timer = Stopwatch.StartNew();
            double timerValueMS = timer.Elapsed.TotalMilliseconds;

            TimeSpan scaledTime = TimeSpan.FromTicks((long)(TicksElapsed * EngineSpeedMultiplier));
            PalGateway.ActivePal.Update(TimeSpan.FromTicks(TicksElapsed));
            SystemMonitor.PreUpdate();
            EventsService.Update(scaledTime, false);
            double eventsTimerValue = timer.Elapsed.TotalMilliseconds;

            GraphicsManager.Update();
            double graphicsStageValue = timer.Elapsed.TotalMilliseconds;

            if (Keyboard.IsKeyDown(Keyboard.Key.ESCAPE))
                Exit();

            UpdateService.Update(scaledTime);
            double updateServiceStageValue = timer.Elapsed.TotalMilliseconds;
            InputManager.Update();
            double inputStageValue = timer.Elapsed.TotalMilliseconds;
            AudioService.Instance.Update(scaledTime);
            double audioServiceStageValue = timer.Elapsed.TotalMilliseconds;
            GameStateService.Update();
            double gameStateServiceStageValue = timer.Elapsed.TotalMilliseconds;
            ConsoleService.Update(scaledTime);
            LayoutAdjuster.Update(scaledTime);


            if (gameStateServiceStageValue - timerValueMS > MAIN_LOOP_MS)
            {
                Logger.LogDebug("-------------------");
                Logger.LogDebug("SysMonitor : " + (eventsTimerValue - timerValueMS).ToString());
                Logger.LogDebug("GraphicsManager : " + (graphicsStageValue - eventsTimerValue).ToString());
                Logger.LogDebug("UpdateService : " + (updateServiceStageValue - graphicsStageValue).ToString());
                Logger.LogDebug("InputManager : " + (inputStageValue - updateServiceStageValue).ToString());
                Logger.LogDebug("AudioManager : " + (audioServiceStageValue - inputStageValue).ToString());
                Logger.LogDebug("GameStateService : " + (gameStateServiceStageValue - audioServiceStageValue).ToString());
                Logger.LogDebug("----Update Overrun :" + (gameStateServiceStageValue - timerValueMS).ToString());
            
            }

            EventsService.Update(scaledTime, false);
            SystemMonitor.PostUpdate();
        }
	    
        /// <summary>
        /// Returns the current time as the game understands it, can use another clock to check against.
        /// </summary>
        /// <param name="highPrecision">True to return a higher precision time, lower you are you might have moved on to another frame, false to return datetime</param>
        /// <returns></returns>
        public static TimeSpan GetGameTime(bool highPrecision = false)
        {
            // The two modes count from different starting points: frame timer start versus
            // DateTime ticks. Don't compare their values. High precision needs Run to have created
            // _FrameTimer.
            return new TimeSpan(highPrecision ? _FrameTimer.Elapsed.Ticks : DateTime.Now.Ticks);
        }

        /// <summary>
        /// Raises the internal _isRunning flag to prompt a clean fast exit of the RGS
        /// </summary>
        public void Exit()
        {
            // Takes effect at the loop's next _IsRunning check, not immediately.
            if (_Singleton == null)
                return;
            _IsRunning = false;
        }

        #endregion

        #region Static get funcs
        /// <summary>
        /// Specifies whether the gamecore has completed first part of intialise() and is ready for interaction.
        /// </summary>
        public static bool IsInit()
        {
            return _HasInit;
        }

        /// <summary>
        /// Specifies whether the gamecore has completed loading and is ready for interaction.
        /// </summary>
        public static bool IsLoaded()
        {
            return _HasLoaded;
        }
        #endregion
        #endregion

        #region Static Bridging to stop issues with other modules
        /// <summary>
        /// Used to set the forced display table credit denomination
        /// </summary>
        /// <param name="type">One of the valid currency region types(including credits as default)</param>
        public static void SetActiveCurrencyType(SupportedRegion type)
        {
            _ActiveCurrencyType = type;
        }

        /// <summary>
        /// Used to retrieve the forced display table credit denomination
        /// </summary>
        /// <returns>current currency type</returns>
        public static SupportedRegion GetActiveCurrencyType()
        {
            return _ActiveCurrencyType;
        }
        #endregion

        #region Lock/Unlock
        /// <summary>
        /// Locks the entire core(write only)
        /// </summary>
        public static void Lock()
        {
            // The lock allows recursion, so every Lock needs a matching UnLock on the same thread.
            _ClassLock.EnterWriteLock();
        }

        /// <summary>
        /// UnLocks the entire core
        /// </summary>
        public static void UnLock()
        {
            _ClassLock.ExitWriteLock();
        }

        /// <summary>
        /// Returns the current lock state of the engine
        /// </summary>
        /// <returns>True if the engine is write locked, false if not</returns>
        public static bool IsLocked()
        {
            // IsWriteLockHeld only reports whether the calling thread holds the lock.
            return _ClassLock.IsWriteLockHeld;
        }
        #endregion
    }
}
