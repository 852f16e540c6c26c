/*
 * Moves the player from the world map into a town behind a loading screen. Start locks input and
 * opens the loading transition; once it has opened, town data, user credit and user progression
 * are requested one after another, each callback making the next request. Pack files are then
 * downloaded and loaded, filling the first and second halves of the bar, and PrepareTown sets up
 * the town and UI and closes the loading screen. The loading screen's completion callback notifies
 * listeners and disposes, which unlocks input; a server failure disposes first and then notifies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Data.PlayerJourney;
using Core.Data.Server.User;
using Core.Interfaces;
using Core.Interfaces.Core;
using Core.Interfaces.Core.GameEvents;
using Core.Interfaces.Transitions;
using Core.Interfaces.Server;
using Core.Interfaces.Towns.Instance;
using Core.Interfaces.UI;
using Core.Interfaces.UI.Components;
using Core.Common.Assets;
using Core.Common.Objects.Data;
using Core.Data.Server;
using Core.Data.Server.Wrappers;
using Core.Data.GameEvents;
using Core.Interfaces.Core.Data;
using Core.Interfaces.GameStructure;
using Core.Interfaces.Server.Content;
using Core.Resources;
using Kraken.Core;
using Kraken.Core.Input;

#pragma warning disable 414, 3021

namespace Core.Common.Transitions
{
    public class WorldMapToTownTransition : IWorldMapToTownTransition, ILoadingTransitionListener
    {
        // A notifier cannot be used here, because contained references can be null'd from user action while the Notifier is being processed, resulting in invalid access.
        private readonly List<IWorldMapToTownTransitionListener> _Listeners = new List<IWorldMapToTownTransitionListener>();
        /// <summary>
        /// Set in Start; later steps resolve services through it, so Start must come first.
        /// </summary>
        private IMediator _Mediator;

        private ILoadingTransition _LoadingTransition;

        /// <summary>
        /// Filled in turn by the three server callbacks; PrepareTown reads all of them.
        /// </summary>
        private TownData _TownData;
        private UserCreditData _UserCreditData;
        private UserProgressionData _UserProgressionData;
        private string _TownId;

        /// <summary>
        /// The current value sent to the loading screen, from 0 to 1.
        /// </summary>
        private float _TotalProgress;

        /// <summary>
        /// Weights of the download and load phases; together they cover the whole bar.
        /// </summary>
        private float _DownloadProgressTotal = 0.5f;
        private float _LoadProgressTotal = 0.5f;

        public void Start(IMediator mediator, string townId)
        {
            _Mediator = mediator;
            _TownId = townId;

            // Input stays locked until Dispose releases it.
            InputManager.ToggleInputLock(true);

            _LoadingTransition = _Mediator.Create<ILoadingTransition>();
            // The bar is reset to zero before this object listens and the loading screen starts.
            _TotalProgress = 0;
            _LoadingTransition.SetLoadProgress(_TotalProgress);
            _LoadingTransition.RegisterListener(this);
            _LoadingTransition.Start(mediator);
        }

        /// <summary>
        /// Called once the loading screen has finished opening; starts the chain town data → user
        /// credit → progression → asset loading.
        /// </summary>
        public void OnLoadStartComplete(ILoadingTransition transition)
        {
            _Mediator.GetService<IServer>().Town.GetFullTownData(_TownId, OnTownDataReceived, true);
        }

        public void OnTransitionComplete(ILoadingTransition transition)
        {
            // Reverse order lets a listener deregister itself while it is called without another
            // listener being skipped.
            for (var i = _Listeners.Count - 1; i >= 0; --i)
                _Listeners[i].OnWorldMapToTownTransitionComplete(this);

            // Disposing after the notifications releases input and drops the loading screen.
            Dispose();
        }

        private void OnTownDataReceived(TownData townData)
        {
            _TownData = townData;
            _Mediator.GetService<IServer>().User.GetUserCredit(OnUserCreditReceived, true);
        }

        private void OnUserCreditReceived(UserCreditData data)
        {
            _UserCreditData = data;
            _Mediator.GetService<IServer>().User.GetUserProgression(OnUserProgressionReceived, true);
        }

        private void OnUserProgressionReceived(UserProgressionData data)
        {
            _UserProgressionData = data;
            StartLoadingAssets();
        }

        private void StartLoadingAssets()
        {
            var loader = _Mediator.GetService<IServer>().Content;

            // Item1 is the pack path and Item2 its name; town packs are built from the id, so id
            // T1 gives Content/Graphics/T1.pack named T1 and Content/Audio/AT1.pack named AT1.
            var packDetails = new[]
            {
                new Tuple<string, string>("Content/Graphics/TownCore.pack", "TownCore"),
                new Tuple<string, string>("Content/XML/XTownCore.pack", "XTownCore"),
                new Tuple<string, string>("Content/Graphics/" + _TownId + ".pack", _TownId),
                new Tuple<string, string>("Content/Audio/A" + _TownId + ".pack", "A" + _TownId),
                new Tuple<string, string>("Content/XML/X" + _TownId + ".pack", "X" + _TownId),
                new Tuple<string, string>("Content/Graphics/HighRollerPopup.pack", "HighRollerPopup"),
                new Tuple<string, string>("Content/XML/XHighRollerPopup.pack", "XHighRollerPopup"),
                new Tuple<string, string>("Content/Graphics/InsufficientFundsPopup.pack", "InsufficientFundsPopup"),
                new Tuple<string, string>("Content/XML/XInsufficientFundsPopup.pack", "XInsufficientFundsPopup"),
            };

            var playerJourneyPacks = new List<Tuple<string, string>>();
            var playerJourney = _Mediator.GetService<IPlayerJourneyRecord>();
            // Journey page packs are added only for unfinished steps; the high-roller pages also
            // need a high-roller town, so _TownData must already be set.
            if (!playerJourney.IsComplete(PlayerJourneyStep.TOWN))
            {
                playerJourneyPacks.Add(new Tuple<string, string>("Content/Graphics/PlayerJourneyPagesTown.pack",
                    "PlayerJourneyPagesTown"));
            }
            if (!playerJourney.IsComplete(PlayerJourneyStep.HIGHROLLER) && _TownData.HighRoller)
            {
                playerJourneyPacks.Add(new Tuple<string, string>(
                    "Content/Graphics/PlayerJourneyPagesHighRoller.pack", "PlayerJourneyPagesHighRoller"));
            }

            var versionHandler = _Mediator.GetService<IVersionHandler>();
            // The app version, serialised to a number, goes with every pack as its third item for
            // the download.
            var userVersion = new Version(versionHandler.GetVersion());
            var serialisedVersion = userVersion.SerialiseVersion();

            var downloadTracker = new DownloadTracker(loader);
            downloadTracker.AddPack(packDetails.Select(s => new Tuple<string, string, int>(s.Item1, s.Item2, serialisedVersion)).ToArray());
            if (playerJourneyPacks.Count > 0)
            {
                foreach (var playerJourneyPack in playerJourneyPacks)
                {
                    downloadTracker.AddPack(new Tuple<string, string, int>(playerJourneyPack.Item1, playerJourneyPack.Item2, serialisedVersion));
                }
            }
            downloadTracker.OnDownloadProgress += OnDownloadProgress;
            // Loading from the same paths and names starts only when the download tracker reports
            // completion.
            downloadTracker.OnDownloadComplete += () =>
            {
                var tracker = new RemoteLoadingTracker(loader, false);
                tracker.AddPacks(packDetails);
                if (playerJourneyPacks.Count > 0)
                {
                    foreach (var playerJourneyPack in playerJourneyPacks)
                    {
                        tracker.AddPacks(playerJourneyPack);
                    }
                }
                tracker.OnLoad(OnLoadProgress);
                tracker.OnComplete(OnLoadingComplete);
                tracker.Run();
            };
            downloadTracker.Run();
        }

        /// <summary>
        /// A download progress of 0.6 fills the bar to 0.6 × 0.5 = 0.3.
        /// </summary>
        private void OnDownloadProgress(float progress)
        {
            // progress is zero to one here, but we're going to use it as a 0->_DownloadProgressTotal of the final total.
            _TotalProgress = progress * _DownloadProgressTotal;
            _LoadingTransition.SetLoadProgress(_TotalProgress);
        }

        /// <summary>
        /// A load progress of 0.4 gives 0.4 × 0.5 + 0.5 = 0.7, so the bar continues from where
        /// downloading ended.
        /// </summary>
        private void OnLoadProgress(string name, float progress)
        {
            // progress is zero to one here, but we're going to use it as a (_DownloadProgressTotal*100)->(100) of the final total.
            _TotalProgress = (progress * _LoadProgressTotal) + _DownloadProgressTotal;
            _LoadingTransition.SetLoadProgress(_TotalProgress);
        }

        private void OnLoadingComplete()
        {
            PrepareTown();
        }

        /// <summary>
        /// Runs only after all three server results have arrived and every pack is loaded, so the
        /// UI is configured and shown before the loading screen closes.
        /// </summary>
        private void PrepareTown()
        {
            // Set user and town data.
            _Mediator.GetService<ITownInstance>().SetData(_TownData, _UserProgressionData, "");

            // Apply mid town GUI.
            var ui = _Mediator.GetService<IGameUI>();
            // The XP bar is reset from progression before its level is set.
            ui.Get<IXpComponent>().ResetBar(_UserProgressionData);
            ui.Get<IXpComponent>().SetDisplayLevel(_UserProgressionData);

            ui.Get<IKeysComponent>().SetKeys(_UserCreditData.Keys);
            ui.Get<ICreditComponent>().SetCredit(_UserCreditData.Coins, TimeSpan.Zero);

            // High-roller towns get their own idle UI configuration.
            ui.ApplyConfiguration(_TownData.HighRoller ? UIConfigNames.TownIdleHighRoller : UIConfigNames.TownIdle);
            ui.Visible = true;

            // Get rid of loading.
            _LoadingTransition.Close();

            // Trigger the location changed event
            _Mediator.GetService<IPlayerEventService>().TriggerEvent(PlayerEvent.Type.LOCATION_CHANGED, new PlayerLocationData(GameArea.TOWN, _TownId));
        }

        public void RegisterListener(IWorldMapToTownTransitionListener listener)
        {
            // A listener is kept once; registering it again does nothing.
            if(_Listeners.Contains(listener)) return;

            _Listeners.Add(listener);
        }

        public void DeregisterListener(IWorldMapToTownTransitionListener listener)
        {
            if(!_Listeners.Contains(listener)) return;
            _Listeners.Remove(listener);
        }

        public void Dispose()
        {
            // Deregistering first stops further callbacks from the loading screen; clearing the
            // field makes a second Dispose skip it, while input is unlocked again either way.
            _LoadingTransition?.DeregisterListener(this);
            _LoadingTransition?.Dispose();
            _LoadingTransition = null;

            InputManager.ToggleInputLock(false);
        }

        public void OnServerFailed(IServer server, int failCode, string payload)
        {
            // Cleanup runs before listeners hear of the failure, so input is already unlocked when
            // they are called, in reverse order.
            Dispose();

            for (var i = _Listeners.Count - 1; i >= 0; --i)
                _Listeners[i].OnWorldMapToTownTransitionFailed(this);
        }
    }
}
