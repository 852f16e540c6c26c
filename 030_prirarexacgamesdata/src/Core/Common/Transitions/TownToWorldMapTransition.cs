/*
 * Moves the player from a town to the world map behind a loading screen. Start locks input and
 * opens a loading transition. Once that screen is up, the player's progression is fetched, then
 * the asset packs are downloaded and loaded, with the progress bar split between those two phases.
 * When loading finishes, the world map is created and set to the player's current town, the UI is
 * shown and the loading screen is closed. When the loading transition reports completion,
 * listeners are notified and Dispose unlocks input; a server failure disposes and reports failure
 * to listeners instead.
 */
using System;
using System.Collections.Generic;
using Core.Common.Assets;
using Core.Common.Objects.Data;
using Core.Data;
using Core.Data.GameEvents;
using Core.Data.PlayerJourney;
using Core.Data.Server;
using Core.Data.Server.User;
using Core.Interfaces;
using Core.Interfaces.Core;
using Core.Interfaces.Core.Data;
using Core.Interfaces.Core.GameEvents;
using Core.Interfaces.GameStructure;
using Core.Interfaces.Server;
using Core.Interfaces.Server.Content;
using Core.Interfaces.Transitions;
using Core.Interfaces.UI;
using Core.Interfaces.UI.Components;
using Core.Interfaces.UI.CreditWheel;
using Core.Interfaces.WorldMap;
using Core.Resources;
using Kraken.Core.Input;

namespace Core.Common.Transitions
{
    public sealed class TownToWorldMapTransition : ITownToWorldMapTransition, ILoadingTransitionListener
    {
        private IMediator _Mediator;

        private ILoadingTransition _LoadingTransition;

        private UserProgressionData _UserProgressionData;

        private IWorldMapInstance _WorldMapInstance;

        /// <summary>
        /// The two weights add up to 1, so download progress fills the first half of the bar and
        /// load progress fills the second half.
        /// </summary>
        private float _DownloadProgressTotal = 0.5f;
        private float _LoadProgressTotal = 0.5f;
        private float _TotalProgress;

        public void Start(IMediator mediator)
        {
            _Mediator = mediator;

            InputManager.ToggleInputLock(true);

            _LoadingTransition = _Mediator.Create<ILoadingTransition>();
            _LoadingTransition.RegisterListener(this);

            _LoadingTransition.Start(_Mediator);
        }

        public void OnLoadStartComplete(ILoadingTransition transition)
        {
            IServer server = _Mediator.GetService<IServer>();
            // No asset work starts until this callback returns, because PrepareWorldMap later
            // needs the player's current town from the progression data.
            server.User.GetUserProgression(OnUserProgressionDataReceived);
        }

        private void OnUserProgressionDataReceived(UserProgressionData data)
        {
            _UserProgressionData = data;

            LoadAssets();
        }

        private void LoadAssets()
        {
            IServerContent loader = _Mediator.GetService<IServer>().Content;

            IPlayerJourneyRecord record = _Mediator.GetService<IPlayerJourneyRecord>();
            // If the world map journey step is not yet complete, the extra journey pages pack is
            // downloaded and loaded along with the core packs.
            bool playerJourneyWorldMapComplete = record.IsComplete(PlayerJourneyStep.WORLDMAP);

            Tuple<string, string> worldMapPlayerJourneyPack = null;

            int version = (new Version(_Mediator.GetService<IVersionHandler>().GetVersion())).SerialiseVersion();
            DownloadTracker downloadTracker = new DownloadTracker(loader);
            downloadTracker.AddPack(new [] {
                new DownloadTracker.PackData ("Content/Graphics/WorldMap.pack", "WorldMap"),
                new DownloadTracker.PackData ("Content/Audio/AWorldMap.pack", "AWorldMap"),
                new DownloadTracker.PackData ("Content/XML/XWorldMap.pack", "XWorldMap"),
                new DownloadTracker.PackData("Content/XML/XWorldMapTutorial.pack", "XWorldMapTutorial")
            });

            if(!playerJourneyWorldMapComplete)
            {
                worldMapPlayerJourneyPack = new Tuple<string, string>("Content/Graphics/PlayerJourneyPagesWorldMap.pack", "PlayerJourneyPagesWorldMap");
                // The optional pack is added as a path, name and serialised app version triple,
                // unlike the core packs.
                downloadTracker.AddPack(new Tuple<string, string, int>(worldMapPlayerJourneyPack.Item1, worldMapPlayerJourneyPack.Item2, version));
            }

            downloadTracker.OnDownloadProgress += OnDownloadProgress;
            // Packs are loaded into memory only after every download has finished. The load list
            // also includes the two HighRollerPopup packs, which are not in this download list.
            downloadTracker.OnDownloadComplete += () =>
            {

                RemoteLoadingTracker remoteLoadingTracker = new RemoteLoadingTracker(loader);

                remoteLoadingTracker.AddPacks(new[]
                {
                    new Tuple<string, string> ("Content/Graphics/WorldMap.pack", "WorldMap"),
                    new Tuple<string, string> ("Content/Audio/AWorldMap.pack", "AWorldMap"),
                    new Tuple<string, string> ("Content/XML/XWorldMap.pack", "XWorldMap"),
                    new Tuple<string, string>("Content/XML/XWorldMapTutorial.pack", "XWorldMapTutorial"),
                    new Tuple<string, string>("Content/Graphics/HighRollerPopup.pack", "HighRollerPopup"),
                    new Tuple<string, string>("Content/XML/XHighRollerPopup.pack", "XHighRollerPopup")
                });

                if(!playerJourneyWorldMapComplete)
                {
                    remoteLoadingTracker.AddPacks(new[] { worldMapPlayerJourneyPack });
                }

                remoteLoadingTracker.OnLoad(OnLoadProgress);
                remoteLoadingTracker.OnComplete(OnLoadingComplete);

                remoteLoadingTracker.Run();

            };
            downloadTracker.Run();
        }

        private void OnDownloadProgress(float progress)
        {
            // Download progress is scaled into the first half of the bar, e.g. a download progress
            // of 0.4 shows 0.4 × 0.5 = 0.2.
            _TotalProgress = progress * _DownloadProgressTotal;
            _LoadingTransition.SetLoadProgress(_TotalProgress);
        }

        private void OnLoadProgress(string name, float progress)
        {
            // Load progress is offset past the download half, e.g. a load progress of 0.4 shows
            // 0.4 × 0.5 + 0.5 = 0.7.
            _TotalProgress = (progress * _LoadProgressTotal) + _DownloadProgressTotal;
            _LoadingTransition.SetLoadProgress(_TotalProgress);
        }

        private void OnLoadingComplete()
        {
            PrepareWorldMap();
        }

        private void PrepareWorldMap()
        {
            _WorldMapInstance = _Mediator.GetService<IWorldMapInstance>();
            _WorldMapInstance.Create();
            // Relies on _UserProgressionData having been set before LoadAssets ran.
            _WorldMapInstance.GetScene<IWorldMapScene>().SetCurrentTown(_UserProgressionData.CurrentTown);

            IGameUI ui = _Mediator.GetService<IGameUI>();
            ui.ApplyConfiguration(UIConfigNames.WorldMapIdle);
            ui.Visible = true;

            ICreditWheelScene creditWheel = _Mediator.GetService<ICreditWheelScene>();
            creditWheel.Visible = true;

            // Closing only starts the loading screen's exit; listeners are told of completion
            // later, in OnTransitionComplete.
            _LoadingTransition.Close();

            _Mediator.GetService<IPlayerEventService>().TriggerEvent(PlayerEvent.Type.LOCATION_CHANGED, new PlayerLocationData(GameArea.WORLD_MAP, ""));
        }

        public void OnTransitionComplete(ILoadingTransition transition)
        {
            // The loop runs backwards so a listener can deregister itself during its callback
            // without causing another listener to be skipped.
            for (int i = _Listeners.Count - 1; i >= 0; i--)
            {
                _Listeners[i].OnTownToWorldMapTransitionComplete(this);
            }

            // Input stays locked until every listener has been notified.
            Dispose();
        }

        private readonly List<ITownToWorldMapTransitionListener> _Listeners = new List<ITownToWorldMapTransitionListener>();

        public void RegisterListener(ITownToWorldMapTransitionListener listener)
        {
            // Adding an already registered listener does nothing, so no listener is called twice.
            if (!_Listeners.Contains(listener))
                _Listeners.Add(listener);
        }

        public void DeregisterListener(ITownToWorldMapTransitionListener listener)
        {
            if (_Listeners.Contains(listener))
                _Listeners.Remove(listener);
        }

        public void Dispose()
        {
            // The null-conditional calls make a repeat Dispose harmless: a second call skips the
            // already released loading transition but still unlocks input.
            _LoadingTransition?.DeregisterListener(this);
            _LoadingTransition?.Dispose();
            _LoadingTransition = null;

            InputManager.ToggleInputLock(false);
        }

        /// <summary>
        /// Dispose runs first, so the loading screen is released and input unlocked before failure
        /// listeners run.
        /// </summary>
        public void OnServerFailed(IServer server, int failCode, string payload)
        {
            Dispose();
            for (int i = _Listeners.Count - 1; i >= 0; i--)
            {
                _Listeners[i].OnTownToWorldMapTransitionFailed(this);
            }
        }
    }
}
