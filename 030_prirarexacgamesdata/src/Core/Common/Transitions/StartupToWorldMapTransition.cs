/*
 * Drives the startup loading screen until the world map is shown. Start initialises server content
 * and then opens the loading transition, whose load-start callback chains requests for user
 * progression, then user credit, then high-roller setup, then asset downloads and loads. Progress
 * appears as one 0–1 bar split into a download half and a load half. The world map is built only
 * once both the high-roller flag and the assets-loaded flag are set. Listeners hear of completion
 * when the loading transition finishes, and the object then disposes itself.
 */
namespace Core.Common.Transitions
{
    using System;
    using System.Linq;
    using Assets;
    using Data.GameEvents;
    using Data.Server;
    using Data.Server.User;
    using Helper;
    using Interfaces;
    using Interfaces.Core;
    using Interfaces.Core.Data;
    using Interfaces.Core.GameEvents;
    using Interfaces.HighRoller;
    using Interfaces.Server;
    using Interfaces.Server.Content;
    using Interfaces.Transitions;
    using Interfaces.UI;
    using Interfaces.UI.CreditWheel;
    using Interfaces.UI.Components;
    using Interfaces.UI.Services;
    using Interfaces.WorldMap;
    using Kraken.Core.ErrorManagement;
    using Kraken.Core.Graphics.Sprites;
    using Kraken.Core.Input;
    using Kraken.Core.Language;
    using Core.Common.Objects.Data;
    using Resources;

    /// <summary>
    /// Class StartupToWorldMapTransition. Inheritance IStartupToWorldMapTransition
    /// </summary>
    public class StartupToWorldMapTransition : IStartupToWorldMapTransition, ILoadingTransitionListener
    {
        /// <summary>
        /// The notifier
        /// </summary>
        private readonly Notifier<IStartupToWorldMapTransitionListener> _Notifier = new Notifier<IStartupToWorldMapTransitionListener>();
        /// <summary>
        /// The mediator
        /// </summary>
        private IMediator _Mediator;
        /// <summary>
        /// The loading screen
        /// </summary>
        private ILoadingTransition _LoadingScreen;
        /// <summary>
        /// The server
        /// </summary>
        private IServer _Server;
        /// <summary>
        /// The user progression data
        /// </summary>
        private UserProgressionData _UserProgressionData;
        /// <summary>
        /// The user credit data
        /// </summary>
        private UserCreditData _UserCreditData;
        /// <summary>
        /// The download progress total
        /// </summary>
        private float _DownloadProgressTotal = 0.5f;
        /// <summary>
        /// The load progress total
        /// </summary>
        private float _LoadProgressTotal = 0.5f;
        /// <summary>
        /// The total progress
        /// </summary>
        private float _TotalProgress;
        /// <summary>
        /// The content initialized
        /// </summary>
        private bool _ContentInitialized;
        /// <summary>
        /// The high roller initialised
        /// </summary>
        private bool _HighRollerInitialised;
        /// <summary>
        /// The assets loaded
        /// </summary>
        private bool _AssetsLoaded;
        /// <summary>
        /// The preparing world map
        /// </summary>
        private bool _PreparingWorldMap;

        /// <summary>
        /// Starts the specified mediator.
        /// </summary>
        /// <param name="mediator">The mediator.</param>
        public void Start(IMediator mediator)
        {
            // Start must run before any callback, because every handler below reads _Mediator,
            // _Server or _LoadingScreen, which are set here.
            _Mediator = mediator;
            _Server = mediator.GetService<IServer>();
            _LoadingScreen = mediator.Create<ILoadingTransition>();
            // Registering as a listener is what routes OnLoadStartComplete and
            // OnTransitionComplete back into this class.
            _LoadingScreen.RegisterListener(this);
            // _TotalProgress is still 0 at this point, so the bar starts empty.
            _LoadingScreen.SetLoadProgress(_TotalProgress);

            // The version label is optional; it is skipped when the loading screen has no
            // "-AppVersionText" printer.
            var appVersionText = _LoadingScreen.Get<TextPrinter>(_LoadingScreen.Name + "-AppVersionText");
            if(appVersionText != null)
            {
                var versionHandler = _Mediator.GetService<IVersionHandler>();
                // Joins the client version and the server with a dash, for example "1.2.3" and
                // "live" give "1.2.3-live", which then fills the localized "AppVersionSplash"
                // format.
                var clientServerVersion = versionHandler.GetVersion() + "-" + versionHandler.GetServer();
                appVersionText.Text = string.Format(LanguageManager.GetString("AppVersionSplash"), clientServerVersion);
                appVersionText.Visible = true;
            }
            // The loading screen starts only when content initialisation calls back, and
            // _ContentInitialized records that callback for LoadAssets.
            _Mediator.GetService<IServer>().Content.Initialise(() =>
            {
                _ContentInitialized = true;
                _LoadingScreen.Start(mediator);
            });
        }

        /// <summary>
        /// Called when [load start complete].
        /// </summary>
        /// <param name="transition">The transition.</param>
        public void OnLoadStartComplete(ILoadingTransition transition)
        {
            // Fires the first request in the chain, which runs progression, then credit, then
            // high-roller setup, then LoadAssets.
            var server = _Server;
            server.User.GetUserProgression(OnUserProgressionReceived, true);
        }

        /// <summary>
        /// Called when [transition complete].
        /// </summary>
        /// <param name="transition">The transition.</param>
        public void OnTransitionComplete(ILoadingTransition transition)
        {
            // Listeners are told of completion before Dispose releases the loading screen and the
            // input lock.
            _Notifier.Invoke<IStartupToWorldMapTransitionListener>(s => s.OnStartToWorldMapTransitionComplete(this));
            Dispose();
        }

        /// <summary>
        /// Called when [user progression received].
        /// </summary>
        /// <param name="data">The data.</param>
        private void OnUserProgressionReceived(UserProgressionData data)
        {
            // Stored for PrepareWorldMap, which reads the prestige values, the XP and the current
            // town from it.
            _UserProgressionData = data;
            GetUserCredit();
        }

        /// <summary>
        /// Gets the user credit.
        /// </summary>
        private void GetUserCredit()
        {
            _Server.User.GetUserCredit(OnUserCreditDataReceived, true);
        }

        /// <summary>
        /// Called when [user credit data received].
        /// </summary>
        /// <param name="data">The data.</param>
        private void OnUserCreditDataReceived(UserCreditData data)
        {
            // Stored for PrepareWorldMap, which sets the keys and coins from it.
            _UserCreditData = data;

            var highRollerService = _Mediator.GetService<IHighRollerService>();
            // LoadAssets is the completion callback of this initialisation, so assets are
            // requested only after both user data replies have arrived.
            highRollerService.Initialise(_Mediator.GetService<IServer>(), LoadAssets);
        }

        /// <summary>
        /// Loads the assets.
        /// </summary>
        private void LoadAssets()
        {
            // Reports failure to listeners when the content initialisation started in Start has
            // not called back yet.
            if(!_ContentInitialized)
            {
                Logger.LogDebug($"{nameof(StartupToWorldMapTransition)} could not load assets, Server.Content not initialized. Call Server.Content.Initialise before loading assets.");
                _Notifier.Invoke<IStartupToWorldMapTransitionListener>(s => s.OnStartupToWorldMapTransitionFailed(this));
            }

            //initialise high roller assets
            var highRollerService = _Mediator.GetService<IHighRollerService>();
            // Initialises the high-roller service again, this time with a callback that sets
            // _HighRollerInitialised and tries PrepareWorldMap; whichever of this callback and
            // OnLoadingComplete fires last actually builds the map.
            highRollerService.Initialise(_Mediator.GetService<IServer>(), () =>
            {
                _HighRollerInitialised = true;
                PrepareWorldMap();
            });

            //Create a list of packs to load <pack filename, pack name }
            var initialPacks = new[]
            {
                new Tuple<string, string>(@"Content/Graphics/PlayerJourney.pack", "PlayerJourney"),
                new Tuple<string, string>(@"Content/XML/XPlayerJourney.pack", "XPlayerJourney"),

                new Tuple<string, string>(@"Content/XML/XAppWide.pack", "XAppWide"),
                new Tuple<string, string>(@"Content/Audio/AAppWide.pack", "AAppWide"),
                new Tuple<string, string>(@"Content/Graphics/GameWide.pack", "GameWide"),
                new Tuple<string, string>(@"Content/Graphics/Transitions.pack", "Transitions"),
                new Tuple<string, string>(@"Content/XML/XTransitions.pack", "XTransitions"),
                new Tuple<string, string>(@"Content/Graphics/TopBar.pack", "TopBar"),
                new Tuple<string, string>(@"Content/XML/XTopBar.pack", "XTopBar"),
                new Tuple<string, string>(@"Content/Audio/ATopBar.pack", "ATopBar"),
                new Tuple<string, string>(@"Content/Graphics/SlotSpecific.pack", "SlotSpecific"),
                new Tuple<string, string>(@"Content/Audio/APopups.pack", "APopups"),
                new Tuple<string, string>(@"Content/Audio/AWheel.pack", "AWheel"),
                new Tuple<string, string>(@"Content/Graphics/Popups.pack", "Popups"),
                new Tuple<string, string>(@"Content/Graphics/Wheel.pack", "Wheel"),
                new Tuple<string, string>(@"Content/XML/XWheel.pack", "XWheel"),
                new Tuple<string, string>(@"Content/XML/XPopups.pack", "XPopups"),
                new Tuple<string, string>(@"Content/Graphics/Social.pack", "Social"),
                new Tuple<string, string>(@"Content/XML/XSocial.pack", "XSocial"),
                new Tuple<string, string>(@"Content/Graphics/Store.pack", "Store"),
                new Tuple<string, string>(@"Content/XML/XStore.pack", "XStore"),
                new Tuple<string, string>(@"Content/Audio/AStore.pack", "AStore"),
                new Tuple<string, string>(@"Content/Graphics/HighRollerPopup.pack", "HighRollerPopup"),
                new Tuple<string, string>(@"Content/XML/XHighRollerPopup.pack", "XHighRollerPopup")
            };

            // Each entry pairs a pack file path with a pack name; both trackers receive the world
            // map packs after the app-wide ones.
            var worldMapPacks = new[]
            {
                new Tuple<string, string>(@"Content/Graphics/WorldMap.pack", "WorldMap"),
                new Tuple<string, string>(@"Content/Audio/AWorldMap.pack", "AWorldMap"),
                new Tuple<string, string>(@"Content/XML/XWorldMap.pack", "XWorldMap"),
                new Tuple<string, string>(@"Content/XML/XWorldMapTutorial.pack", "XWorldMapTutorial"),
            };

            // System.Version parses the version string, and the serialised integer becomes the
            // third tuple item of every pack given to the download tracker.
            var version = new System.Version(_Mediator.GetService<IVersionHandler>().GetVersion());
            var serialisedVersion = version.SerialiseVersion();

            var downloadTracker = new DownloadTracker(_Server.Content);

            // Both pack lists go into a single tracker, so its progress and completion callbacks
            // cover both.
            downloadTracker.AddPack(initialPacks.Select(s => new Tuple<string, string, int>(s.Item1, s.Item2, serialisedVersion)).ToArray());
            downloadTracker.AddPack(worldMapPacks.Select(s => new Tuple<string, string, int>(s.Item1, s.Item2, serialisedVersion)).ToArray());

            // Combining with + keeps any handlers already assigned to the delegate instead of
            // replacing them.
            downloadTracker.OnDownloadProgress = downloadTracker.OnDownloadProgress + OnDownloadProgress;
            // Loading through the content service starts only after every download has finished,
            // and it uses the two-item tuples without the version.
            downloadTracker.OnDownloadComplete = downloadTracker.OnDownloadComplete + (() =>
            {
                //Prepare the input tracker for the load
                var loadingTracker = new RemoteLoadingTracker(_Server.Content);

                loadingTracker.AddPacks(initialPacks);
                loadingTracker.AddPacks(worldMapPacks);

                loadingTracker.OnLoad(OnLoadProgress);
                loadingTracker.OnComplete(OnLoadingComplete);
                loadingTracker.Run();
            });
            // Downloads begin only here, after both handlers have been attached.
            downloadTracker.Run();
        }

        /// <summary>
        /// Called when [download progress].
        /// </summary>
        /// <param name="progress">The progress.</param>
        private void OnDownloadProgress(float progress)
        {
            // Download progress fills the first half of the bar: 0.6 of downloads done gives 0.6 *
            // 0.5 = 0.3.
            _TotalProgress = progress * _DownloadProgressTotal;
            _LoadingScreen.SetLoadProgress(_TotalProgress);
        }

        /// <summary>
        /// Called when [load progress].
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="progress">The progress.</param>
        private void OnLoadProgress(string name, float progress)
        {
            // Load progress fills the second half on top of the finished download half: 0.4 gives
            // 0.4 * 0.5 + 0.5 = 0.7, and 1.0 gives a full bar.
            _TotalProgress = progress * _LoadProgressTotal + _DownloadProgressTotal;
            _LoadingScreen.SetLoadProgress(_TotalProgress);
        }

        /// <summary>
        /// Called when [loading complete].
        /// </summary>
        private void OnLoadingComplete()
        {
            // Sets this path's half of the readiness gate; PrepareWorldMap returns early until the
            // high-roller callback has also fired.
            _AssetsLoaded = true;
            PrepareWorldMap();
        }

        /// <summary>
        /// Prepares the world map.
        /// </summary>
        private void PrepareWorldMap()
        {
            // Both completion paths call this method, so it waits until both prerequisites are met
            // and refuses a second run.
            if(!_HighRollerInitialised || !_AssetsLoaded || _PreparingWorldMap)
                return;

            // Set before any work, so that the other completion path returns at the guard.
            _PreparingWorldMap = true;

            //Load and setup game ui
            var gameUi = _Mediator.GetService<IGameUI>();
            gameUi.Load();
            var xpComponent = _Mediator.GetService<IGameUI>().Get<IXpComponent>();
            // The player counts as prestiged when either the prestige level or the prestige XP
            // total is above zero; SetPrestige is called only when that differs from the
            // component's current state.
            var prestiged = _UserProgressionData.PrestigeLevel > 0 || _UserProgressionData.PrestigeXPTotal > 0;
            if(prestiged != xpComponent.IsPrestiged)
                xpComponent.SetPrestige(prestiged);
            gameUi.Get<IXpComponent>().ResetBar(_UserProgressionData);
            gameUi.Get<IXpComponent>().SetDisplayLevel(_UserProgressionData);
            gameUi.Get<IKeysComponent>().SetKeys(_UserCreditData.Keys);
            // TimeSpan.Zero gives the credit change a zero duration.
            gameUi.Get<ICreditComponent>().SetCredit(_UserCreditData.Coins, TimeSpan.Zero);
            // The UI components are filled before the world-map idle configuration is applied and
            // the UI is made visible.
            gameUi.ApplyConfiguration(UIConfigNames.WorldMapIdle);
            gameUi.Visible = true;

            //Setup credit wheel
            var wheelService = _Mediator.GetService<ICreditWheelService>();
            // The wheel service receives the mediator before Initialise is called on it.
            wheelService.SetMediator(_Mediator);
            wheelService.Initialise();

            var wheelScene = _Mediator.GetService<ICreditWheelScene>();
            wheelScene.Visible = true;

            var worldMapInstance = _Mediator.GetService<IWorldMapInstance>();
            // The instance is created before its scene is fetched and given the player's current
            // town.
            worldMapInstance.Create();

            var worldMapScene = worldMapInstance.GetScene<IWorldMapScene>();
            worldMapScene.SetCurrentTown(_UserProgressionData.CurrentTown);

            // The loading screen closes only after the UI, the credit wheel and the world map are
            // set up.
            _LoadingScreen.Close();

            //Start the lobby music as the WorldMap audio tag will take a while to load
            var playerEventService = _Mediator.GetService<IPlayerEventService>();
            // Reports a move to the world map area with an empty location detail string.
            playerEventService.TriggerEvent(PlayerEvent.Type.LOCATION_CHANGED, new PlayerLocationData(GameArea.WORLD_MAP, ""));
        }

        /// <summary>
        /// Called when [server failed].
        /// </summary>
        /// <param name="server">The server.</param>
        /// <param name="failCode">The fail code.</param>
        /// <param name="payload">The payload.</param>
        public void OnServerFailed(IServer server, int failCode, string payload)
        {
            // Disposes before notifying, so listeners find the loading screen already released and
            // the input lock off.
            Dispose();
            _Notifier.Invoke<IStartupToWorldMapTransitionListener>(s => s.OnStartupToWorldMapTransitionFailed(this));
        }

        #region IDisposable Implementation

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            // The null-conditional calls let a second Dispose skip the loading screen, because
            // both fields are nulled just below.
            _LoadingScreen?.DeregisterListener(this);
            _LoadingScreen?.Dispose();
            _Server = null;
            _LoadingScreen = null;

            // Releases the input lock on every call, whether or not this class took it.
            InputManager.ToggleInputLock(false);
        }

        #endregion IDisposable Implementation

        #region INotifier<IStartupToWorldMapTransitionListener> Implementation

        /// <summary>
        /// Registers the listener.
        /// </summary>
        /// <param name="listener">The listener.</param>
        public void RegisterListener(IStartupToWorldMapTransitionListener listener)
        {
            // Storing listeners and handling duplicates is left to Notifier.
            _Notifier.Register(listener);
        }

        /// <summary>
        /// Deregisters the listener.
        /// </summary>
        /// <param name="listener">The listener.</param>
        public void DeregisterListener(IStartupToWorldMapTransitionListener listener)
        {
            _Notifier.Deregister(listener);
        }

        #endregion INotifier<IStartupToWorldMapTransitionListener> Implementation
    }
}
