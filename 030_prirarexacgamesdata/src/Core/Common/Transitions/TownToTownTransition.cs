namespace Core.Common.Transitions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Assets;
    using Data.GameEvents;
    using Data.PlayerJourney;
    using Data.Server;
    using Data.Server.User;
    using Data.Server.Wrappers;
    using Interfaces;
    using Interfaces.Core.Data;
    using Interfaces.Core.GameEvents;
    using Interfaces.GameStructure;
    using Interfaces.Server;
    using Interfaces.Server.Content;
    using Interfaces.Towns.Instance;
    using Interfaces.Transitions;
    using Interfaces.UI;
    using Interfaces.UI.Components;
    using Kraken.Core.Graphics.Sprites;
    using Kraken.Core.Input;
    using Kraken.Core.Language;
    using Core.Common.Objects.Data;
    using Resources;

    /// <summary>
    /// Class TownToTownTransition. Inheritance ITownToTownTransition
    /// </summary>
    public class TownToTownTransition : ITownToTownTransition, ILoadingTransitionListener
    {
        /// <summary>
        /// The download progress total
        /// </summary>
        private float _DownloadProgressTotal = 0.5f;
        /// <summary>
        /// The load progress total
        /// </summary>
        private float _LoadProgressTotal = 0.5f;
        /// <summary>
        /// The listeners
        /// </summary>
        private readonly List<ITownToTownTransitionListener> _Listeners = new List<ITownToTownTransitionListener>();
        /// <summary>
        /// The mediator
        /// </summary>
        private IMediator _Mediator;

        /// <summary>
        /// The loading transition
        /// </summary>
        private ILoadingTransition _LoadingTransition;
        /// <summary>
        /// The town data
        /// </summary>
        private TownData _TownData;
        /// <summary>
        /// The user credit data
        /// </summary>
        private UserCreditData _UserCreditData;
        /// <summary>
        /// The user progression data
        /// </summary>
        private UserProgressionData _UserProgressionData;
        /// <summary>
        /// The town id
        /// </summary>
        private string _TownId;
        /// <summary>
        /// The total progress
        /// </summary>
        private float _TotalProgress;

        /// <summary>
        /// Starts the specified mediator.
        /// </summary>
        /// <param name="mediator">The mediator.</param>
        /// <param name="townId">The town identifier.</param>
        public void Start(IMediator mediator, string townId)
        {
            // Input stays locked from here until Dispose, which runs on completion or on server
            // failure.
            _Mediator = mediator;
            _TownId = townId;

            InputManager.ToggleInputLock(true);

            // Progress is reset to zero before the listener is registered and the transition
            // started, so the bar begins empty.
            _LoadingTransition = _Mediator.Create<ILoadingTransition>();
            _TotalProgress = 0;
            _LoadingTransition.SetLoadProgress(_TotalProgress);
            _LoadingTransition.RegisterListener(this);
            _LoadingTransition.Start(mediator);
        }

        /// <summary>
        /// Called when [load start complete].
        /// </summary>
        /// <param name="transition">The transition.</param>
        public void OnLoadStartComplete(ILoadingTransition transition)
        {
            // Starts a chain of requests: town data, then user credit, then user progression, then
            // assets. Each is issued from the previous callback, so all three fields are set
            // before PrepareTown reads them.
            var server = _Mediator.GetService<IServer>();
            server.Town.GetFullTownData(_TownId, OnTownDataReceived, false);
        }

        /// <summary>
        /// Called when [transition complete].
        /// </summary>
        /// <param name="transition">The transition.</param>
        public void OnTransitionComplete(ILoadingTransition transition)
        {
            // Listeners are notified in reverse, so one that deregisters itself during the
            // callback does not shift entries still to be visited.
            for (var i = _Listeners.Count - 1; i >= 0; --i)
                _Listeners[i].OnTownToTownTransitionComplete(this);

            // Disposing after notifying unlocks input and releases the loading transition once
            // listeners have reacted.
            Dispose();
        }

        /// <summary>
        /// Called when [town data received].
        /// </summary>
        /// <param name="townData">The town data.</param>
        private void OnTownDataReceived(TownData townData)
        {
            _TownData = townData;

            var server = _Mediator.GetService<IServer>();
            // Credit is requested only after town data arrives, keeping the chain in order.
            server.User.GetUserCredit(OnUserCreditReceived, true);
        }

        /// <summary>
        /// Called when [user credit received].
        /// </summary>
        /// <param name="data">The data.</param>
        private void OnUserCreditReceived(UserCreditData data)
        {
            _UserCreditData = data;

            var server = _Mediator.GetService<IServer>();
            server.User.GetUserProgression(OnUserProgressionReceived, true);
        }

        /// <summary>
        /// Called when [user progression received].
        /// </summary>
        /// <param name="data">The data.</param>
        private void OnUserProgressionReceived(UserProgressionData data)
        {
            _UserProgressionData = data;

            // All server data is present at this point; asset loading is the last asynchronous
            // step.
            StartLoadingAssets();
        }

        /// <summary>
        /// Starts the loading assets.
        /// </summary>
        private void StartLoadingAssets()
        {
            var server = _Mediator.GetService<IServer>();
            // Town-specific packs are built from _TownId; for a town id "T1" the list gets
            // "Content/Graphics/T1.pack", "Content/Audio/AT1.pack" and "Content/XML/XT1.pack",
            // named "T1", "AT1" and "XT1".
            var loader = server.Content;
            //Create a list of packs to load <pack filename, pack name >
            var packDetails = new List<Tuple<string, string>>
            {
                new Tuple<string, string>(@"Content/Graphics/TownCore.pack", "TownCore"),
                new Tuple<string, string>(@"Content/XML/XTownCore.pack", "XTownCore"),

                new Tuple<string, string>(@"Content/Graphics/" + _TownId + ".pack", _TownId),
                new Tuple<string, string>(@"Content/Audio/A" + _TownId + ".pack", "A" + _TownId),
                new Tuple<string, string>(@"Content/XML/X" + _TownId + ".pack", "X" + _TownId),

                new Tuple<string, string>(@"Content/Graphics/HighRollerPopup.pack", "HighRollerPopup"),
                new Tuple<string, string>(@"Content/XML/XHighRollerPopup.pack", "XHighRollerPopup"),

                new Tuple<string, string>(@"Content/Graphics/InsufficientFundsPopup.pack",
                    "InsufficientFundsPopup"),
                new Tuple<string, string>(@"Content/XML/XInsufficientFundsPopup.pack",
                    "XInsufficientFundsPopup")
            };

            var journeyRecord = _Mediator.GetService<IPlayerJourneyRecord>();
            // The high roller journey pages are added only for a high roller town whose HIGHROLLER
            // journey step is not yet complete.
            if(!journeyRecord.IsComplete(PlayerJourneyStep.HIGHROLLER) &&
                _TownData.HighRoller)
                packDetails.Add(new Tuple<string, string>(@"Content/Graphics/PlayerJourneyPagesHighRoller.pack", "PlayerJourneyPagesHighRoller"));

            //Work out the local version number
            var version = new System.Version(_Mediator.GetService<IVersionHandler>().GetVersion());
            // Every pack is tagged with this serialised local version for the download.
            var serialisedVersion = version.SerialiseVersion();

            var downloadTracker = new DownloadTracker(loader);
            // Download and load both use the same packDetails list, so every pack loaded has first
            // been downloaded.
            downloadTracker.AddPack(packDetails.Select(s => new Tuple<string, string, int>(s.Item1, s.Item2, serialisedVersion)).ToArray());
            // Delegate combination keeps any handlers already attached.
            downloadTracker.OnDownloadProgress = downloadTracker.OnDownloadProgress + OnDownloadProgress;
            // Loading from the local packs begins only after every download has completed.
            downloadTracker.OnDownloadComplete = downloadTracker.OnDownloadComplete + (() =>
            {
                //Prepare the input tracker for the load
                var loadingTracker = new RemoteLoadingTracker(loader);
                loadingTracker.AddPacks(packDetails.ToArray());
                loadingTracker.OnLoad(OnLoadProgress);
                loadingTracker.OnComplete(OnLoadingComplete);
                loadingTracker.Run();
            });
            downloadTracker.Run();
        }

        /// <summary>
        /// Called when [download progress].
        /// </summary>
        /// <param name="progress">The progress.</param>
        private void OnDownloadProgress(float progress)
        {
            // Download fills the first half of the bar: if progress runs 0 to 1, the bar runs 0 to
            // 0.5; a progress of 0.4 gives 0.2.
            _TotalProgress = progress * _DownloadProgressTotal;
            _LoadingTransition.SetLoadProgress(_TotalProgress);
        }

        /// <summary>
        /// Called when [load progress].
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="progress">The progress.</param>
        private void OnLoadProgress(string name, float progress)
        {
            // Loading fills the second half: a progress of 0.4 gives 0.4 * 0.5 + 0.5 = 0.7, and 1
            // gives 1.0.
            _TotalProgress = progress * _LoadProgressTotal + _DownloadProgressTotal;
            _LoadingTransition.SetLoadProgress(_TotalProgress);
        }

        /// <summary>
        /// Called when [loading complete].
        /// </summary>
        private void OnLoadingComplete()
        {
            PrepareTown();
        }

        /// <summary>
        /// Prepares the town.
        /// </summary>
        private void PrepareTown()
        {
            // This loop uses foreach, so a listener must not register or deregister during this
            // callback; changing a List while enumerating it throws.
            foreach(var listener in _Listeners)
                listener.OnTownToTownTransitionTownLoaded(this);

            //Set up the town instance
            var townInstance = _Mediator.GetService<ITownInstance>();
            // The town instance gets its data before the UI is configured and shown.
            townInstance.SetData(_TownData, _UserProgressionData, "");

            //show the Player xp
            var gameUI = _Mediator.GetService<IGameUI>();
            // The XP bar is reset before its display level is set.
            gameUI.Get<IXpComponent>().ResetBar(_UserProgressionData);
            gameUI.Get<IXpComponent>().SetDisplayLevel(_UserProgressionData);
            gameUI.Get<IKeysComponent>().SetKeys(_UserCreditData.Keys);
            gameUI.Get<ICreditComponent>().SetCredit(_UserCreditData.Coins, TimeSpan.Zero);

            //Set Idle mode
            gameUI.ApplyConfiguration(_TownData.HighRoller ? UIConfigNames.TownIdleHighRoller : UIConfigNames.TownIdle);

            //Make it visible
            gameUI.Visible = true;

            // The loading screen is closed only after the town and UI are fully set up.
            _LoadingTransition.Close();

            //Prepare the town music
            var playerEventService = _Mediator.GetService<IPlayerEventService>();
            // The location change is raised last, once the town is ready.
            playerEventService.TriggerEvent(PlayerEvent.Type.LOCATION_CHANGED, new PlayerLocationData(GameArea.TOWN, _TownId));
        }

        /// <summary>
        /// Registers the listener.
        /// </summary>
        /// <param name="listener">The listener.</param>
        public void RegisterListener(ITownToTownTransitionListener listener)
        {
            // Duplicates are ignored, so each listener is called once per event.
            if(!_Listeners.Contains(listener))
                _Listeners.Add(listener);
        }

        /// <summary>
        /// Deregisters the listener.
        /// </summary>
        /// <param name="listener">The listener.</param>
        public void DeregisterListener(ITownToTownTransitionListener listener)
        {
            if(_Listeners.Contains(listener))
                _Listeners.Remove(listener);
        }

        /// <summary>
        /// Disposes this instance.
        /// </summary>
        public void Dispose()
        {
            // The null-conditional calls let Dispose run more than once; later calls only unlock
            // input again.
            _LoadingTransition?.DeregisterListener(this);
            _LoadingTransition?.Dispose();
            _LoadingTransition = null;

            InputManager.ToggleInputLock(false);
        }

        /// <summary>
        /// Called when [server failed].
        /// </summary>
        /// <param name="server">The server.</param>
        /// <param name="failCode">The fail code.</param>
        /// <param name="payload">The payload.</param>
        public void OnServerFailed(IServer server, int failCode, string payload)
        {
            // Disposing first means input is unlocked and the loading transition released before
            // listeners handle the failure.
            Dispose();

            for(var i = _Listeners.Count - 1; i >= 0; --i)
                _Listeners[i].OnTownToTownTransitionFailed(this);
        }
    }
}
