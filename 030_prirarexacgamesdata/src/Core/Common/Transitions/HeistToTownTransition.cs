/*
 * Moves the player from a heist into a town behind a loading screen. Once the loading screen
 * reports that it has started, it requests town data, user credit and progression from the server,
 * and downloads and then loads the town's content packs. Each of these four results calls
 * AttemptToConfigureTown, which waits until all four are present, then builds the town, sets the
 * shared UI and closes the loading screen. Closing comes back through OnTransitionComplete, which
 * notifies the registered listeners and disposes the loading screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Common.Assets;
using Core.Common.Objects.Data;
using Core.Data.GameEvents;
using Core.Data.Server;
using Core.Data.Server.Town;
using Core.Data.Server.User;
using Core.Data.Server.Wrappers;
using Core.Data.Web;
using Core.Interfaces;
using Core.Interfaces.Core.Data;
using Core.Interfaces.Core.GameEvents;
using Core.Interfaces.Platform.Services;
using Core.Interfaces.Server;
using Core.Interfaces.Server.Content;
using Core.Interfaces.Towns.Instance;
using Core.Interfaces.Transitions;
using Core.Interfaces.UI;
using Core.Interfaces.UI.Components;
using Core.Resources;
using Kraken.Core.Events;
using Kraken.Core.Layout;

namespace Core.Common.Transitions
{
    public class HeistToTownTransition : IHeistToTownTransition, ILoadingTransitionListener, IServerFailureListener
    {
        /// <summary>
        /// Static, so a listener registered through one instance is notified by every instance
        /// until it is deregistered.
        /// </summary>
        private static readonly List<IHeistToTownTransitionListener> _Listeners = new List<IHeistToTownTransitionListener>();

        private IMediator _Mediator;
        private string _TownID;
        private TownHeistData _HeistData;
        private ILoadingTransition _LoadingTransition;
        private TownData _TownData;
        private UserCreditData _UserCreditData;
        private UserProgressionData _UserProgressionData;
        private float _LoadingProgression;
        private bool _TownAssetsLoaded = false;

        /// <summary>
        /// The listener is registered before Start because, in the LoadingTransition shown here,
        /// Start is where OnLoadStartComplete gets called back.
        /// </summary>
        public void Start(IMediator mediator, string townID, TownHeistData heistData)
        {
            _HeistData = heistData;
            _TownID = townID;
            _Mediator = mediator;
            _LoadingTransition = _Mediator.Create<ILoadingTransition>();
            _LoadingTransition.RegisterListener(this);
            _LoadingTransition.Start(_Mediator);
        }

        public void OnLoadStartComplete(ILoadingTransition transition)
        {
            // The asset load and the three server requests run side by side and can finish in any
            // order; AttemptToConfigureTown is what joins them.
            LoadTownAssets();

            _Mediator.GetService<IServer>().Town.GetFullTownData(_TownID, (t) =>
            {
                _TownData = t;
                AttemptToConfigureTown();
            }, false);

            _Mediator.GetService<IServer>().User.GetUserCredit(uc =>
            {
                _UserCreditData = uc;
                AttemptToConfigureTown();
            }, true);

            _Mediator.GetService<IServer>().User.GetUserProgression(up =>
            {
                _UserProgressionData = up;
                AttemptToConfigureTown();
            }, true);
        }

        public void OnTransitionComplete(ILoadingTransition transition)
        {
            // Reverse notification pattern, so removal from list doesn't interrupt
            for (int i = _Listeners.Count - 1; i >= 0; i--)
            {
                // Listeners are told before Dispose runs, so the loading transition is still alive
                // while they react.
                _Listeners[i].OnLoadCompleted(this);
            }

            Dispose();
        }

        private void LoadTownAssets()
        {
            IServerContent loader = _Mediator.GetService<IServer>().Content;

            // Pairs of pack path and pack name: two shared town packs and three built from
            // _TownID; for a town ID "T1" these are Graphics/T1.pack as "T1", Audio/AT1.pack as
            // "AT1" and XML/XT1.pack as "XT1".
            Tuple<string, string>[] packDetails = { new Tuple<string, string>("Content/Graphics/TownCore.pack", "TownCore"),
                     new Tuple<string, string>("Content/XML/XTownCore.pack", "XTownCore"),
                     new Tuple<string, string>("Content/Graphics/" + _TownID + ".pack", _TownID),
                     new Tuple<string, string>("Content/Audio/A" + _TownID + ".pack", "A" + _TownID),
                     new Tuple<string, string>("Content/XML/X" + _TownID + ".pack", "X" + _TownID) };

            // All five packs are tagged with this same serialised client version when they are
            // downloaded.
            int serialisedVersion = new Version(_Mediator.GetService<IVersionHandler>().GetVersion()).SerialiseVersion();
            DownloadTracker downloadTracker = new DownloadTracker(loader);
            downloadTracker.AddPack(packDetails.Select(s => new Tuple<string, string, int>(s.Item1, s.Item2, serialisedVersion)).ToArray());

            downloadTracker.OnDownloadProgress += (p) =>
            {
                // Download progress fills the first half of the bar and loading fills the second
                // half; for fractions from 0 to 1, a download at 0.4 shows 0.2 and a load at 0.4
                // shows 0.7.
                _LoadingTransition.SetLoadProgress(0.5f * p);
            };

            downloadTracker.OnDownloadComplete += () =>
            {
                RemoteLoadingTracker remoteLoadingtracker = new RemoteLoadingTracker(loader);
                remoteLoadingtracker.AddPacks(packDetails);
                remoteLoadingtracker.OnLoad((s, f) =>
                {
                    _LoadingTransition.SetLoadProgress(0.5f + (f * 0.5f));
                });

                remoteLoadingtracker.OnComplete(() =>
                {
                    // The flag is set only after the packs are loaded, not merely downloaded, so
                    // the town is never configured on packs that are still unloaded.
                    _TownAssetsLoaded = true;
                    AttemptToConfigureTown();
                });

                remoteLoadingtracker.Run();
            };

            downloadTracker.Run();
        }

        private void AttemptToConfigureTown()
        {
            // Whichever of the four callbacks arrives last finds every piece present and does the
            // configuration; earlier callbacks return here.
            if (_TownData == null || _UserCreditData == null || _UserProgressionData == null || !_TownAssetsLoaded)
            {
                return;
            }

            // Build the town
            _Mediator.GetService<ITownInstance>().SetData(_TownData, _UserProgressionData, _HeistData.ID);

            // Set the shared UI
            IGameUI gameUI = _Mediator.GetService<IGameUI>();
            gameUI.Get<IXpComponent>().ResetBar(_UserProgressionData);
            gameUI.Get<IXpComponent>().SetDisplayLevel(_UserProgressionData);
            gameUI.Get<IKeysComponent>().SetKeys(_UserCreditData.Keys, TimeSpan.Zero, false);
            gameUI.Get<ICreditComponent>().SetCredit(_UserCreditData.Coins, TimeSpan.Zero, false);

            // Configure the scene, and show
            gameUI.ApplyConfiguration(_TownData.HighRoller ? UIConfigNames.TownIdleHighRoller : UIConfigNames.TownIdle);
            gameUI.Visible = true;

            // Close the loading transition
            _LoadingTransition.Close();

            // Trigger a local event, just to tell Common scripts we're in a new town
            _Mediator.GetService<IPlayerEventService>().TriggerEvent(PlayerEvent.Type.LOCATION_CHANGED, new PlayerLocationData(GameArea.TOWN, _TownID));
            // The rating service is only incremented for heists that earned a three-star rating.
            if (_HeistData.StarRating == 3)
            {
                _Mediator.GetService<IRatingService>().IncrementEvents();
            }
        }

        public void RegisterListener(IHeistToTownTransitionListener listener)
        {
            // Registering the same listener twice has no effect.
            if (_Listeners.Contains(listener))
            {
                return;
            }
            _Listeners.Add(listener);
        }

        public void DeregisterListener(IHeistToTownTransitionListener listener)
        {
            if (!_Listeners.Contains(listener))
            {
                return;
            }
            _Listeners.Remove(listener);
        }

        public void Dispose()
        {
            _LoadingTransition.Dispose();
        }

        /// <summary>
        /// Server failures are received here but trigger no action.
        /// </summary>
        public void OnServerFailed(IServer server, int failCode, string payload)
        {
        }
    }
}
