/*
 * Acts as the client-side hub for a remote game backend. Initialise picks the project, endpoint
 * and asset version, builds the API client and the per-area services, then wires their update
 * events back into the services' cached state. Announce does the first handshake and spreads its
 * combined response across those services. RemoteMethod runs any request on a background task with
 * up to three attempts, then reports success or failure either directly in headless mode or
 * through a zero-delay TimedCallback. Initialise must run before Announce or RemoteMethod, because
 * both use the objects it creates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Core.Common.Helper;
using Core.Data.Server;
using Core.Data.Server.FreeCredit;
using Core.Data.Server.Responses;
using Core.Data.Server.Town;
using Core.Data.Server.User;
using Core.Interfaces;
using Core.Interfaces.Core;
using Core.Interfaces.Core.Data;
using Core.Interfaces.IO;
using Core.Interfaces.Server;
using Core.Interfaces.Server.Content;
using Core.Interfaces.Server.Economy;
using Core.Interfaces.Server.Heist;
using Core.Interfaces.Server.Messages;
using Core.Interfaces.Server.Slot;
using Core.Interfaces.Server.Store;
using Core.Interfaces.Server.Town;
using Core.Interfaces.Server.User;
using Core.Mediator;

using Google.Apis.Requests;

using Kraken.Core.Events;
using Kraken.Core.GameLogic;

using QuateTro.Apis.Midavik.v1;
using QuateTro.Apis.Midavik.v1.Data;

using Server.Helper;

namespace Server
{
    public class CoreServer : IServer, INotifier<IServerListener>
    {
        /// <summary>
        /// Initialisation and failure events are sent by calling Invoke&lt;T&gt; with the matching
        /// listener sub-interface.
        /// </summary>
        private readonly Notifier<IServerListener> _Notifier = new Notifier<IServerListener>();

        public GTSocial ServerService { get; private set; }

        /// <summary>
        /// When true, RemoteMethod callbacks run directly on the worker task; when false they go
        /// through a zero-delay TimedCallback.
        /// </summary>
        private bool _HeadlessRunning;

        /// <summary>
        /// Loaded from storage on every access, so any Save is visible straight away.
        /// </summary>
        public string ClientGuid => ClientGuidStorage.Load();

        [MediatedService]
        public IClientGuidStorage ClientGuidStorage { get; private set; }

        public string ServerProject => GTSocial.Project;

        /// <summary>
        /// Reads and writes the static GTSocial.ServerVersion, so a change here alters the BaseUri
        /// of every GTSocial instance.
        /// </summary>
        public string ServerEndPoint { get => GTSocial.ServerVersion; set => GTSocial.ServerVersion = value; }

        public IServerContent Content { get; private set; }

        public IServerUser User { get; private set; }

        public IServerTown Town { get; private set; }

        public IServerSlot Slot { get; private set; }

        public IServerHeist Heist { get; private set; }

        public IServerEconomy Economy { get; private set; }

        public IServerStore Store { get; private set; }

        public IServerMessages Messages { get; private set; }

        /// <summary>
        /// Sets the static GTSocial project and version that BaseUri reads, then builds the client
        /// and all services.
        /// </summary>
        public void Initialise(IMediator mediator, string project, string endpoint, bool headless = false, string customGuid = "")
        {
            var VersionHandler = mediator.GetService<IVersionHandler>();
            // A non-empty customGuid always overwrites the stored id; otherwise a new GUID is
            // saved only when none exists, so a client keeps its id across runs.
            if (!string.IsNullOrEmpty(customGuid))
            {
                ClientGuidStorage.Save(customGuid);
            }
            else if (string.IsNullOrEmpty(ClientGuid))
            {
                ClientGuidStorage.Save(Guid.NewGuid().ToString());
            }
            _HeadlessRunning = headless;
            // Example: project "live" gives "live-example-project", while a null or empty project
            // leaves the bare "example-project".
            GTSocial.Project = string.IsNullOrEmpty(project) ? "example-project" : $"{project}-example-project";
            GTSocial.ServerVersion = endpoint;

            // An INI "ServerAddress" value overrides the asset host; otherwise assets come from
            // the storage bucket named after the project's appspot domain.
            ContentInterface.AssetDownload.DownloadEndPoint = DataManager.GetINIValue("ServerAddress") as string ?? "https://storage.googleapis.com/" + GTSocial.Project + ".appspot.com/";
            ServerService = new GTSocial(new Google.Apis.Services.BaseClientService.Initializer
            {
                ApplicationName = $"Main Lobby Service {VersionHandler.GetVersion()}-{VersionHandler.GetServer()}"
            });
            var GameMode = GameCore.CurrentGameMode;
            // Game modes other than these three leave Platform unchanged, which is null if it was
            // never set.
            switch (GameMode)
            {
                case GameCore.GameMode.VIDEOBET:
                    Platform = "Video";
                    break;
                case GameCore.GameMode.ANDROID:
                    Platform = "Android";
                    break;
                case GameCore.GameMode.IOS:
                    Platform = "iOS";
                    break;
            }

            // Any other project keeps DEVELOPMENT. "example-project" stays DEVELOPMENT for
            // "stagingalpha" and gets INTERNAL_TEST for any other version, and
            // "live-example-project" maps "production" to PRODUCTION and everything else to
            // EXTERNAL_TEST.
            var SelectedAssetVersion = AssetVersion.DEVELOPMENT;
            if (GTSocial.Project == "example-project")
            {
                SelectedAssetVersion = GTSocial.ServerVersion == "stagingalpha" ? AssetVersion.DEVELOPMENT : AssetVersion.INTERNAL_TEST;
            }
            else if (GTSocial.Project == "live-example-project")
            {
                SelectedAssetVersion = GTSocial.ServerVersion == "production" ? AssetVersion.PRODUCTION : AssetVersion.EXTERNAL_TEST;
            }
            Content = new ContentInterface.RemoteContentLoader(mediator, SelectedAssetVersion, VersionHandler);
            // Each service gets its own TimeSpan: zero for User, five minutes for Slot, ten for
            // Heist and thirty for the others, while Messages takes none.
            _ServerServices = new List<IServerService>();
			_ServerServices.Add(User = new ServerUser(this, TimeSpan.Zero));
			_ServerServices.Add(Town = new ServerTown(this, TimeSpan.FromMinutes(30f)));
			_ServerServices.Add(Slot = new ServerSlot(this, TimeSpan.FromMinutes(5f)));
			_ServerServices.Add(Heist = new ServerHeist(this, TimeSpan.FromMinutes(10f)));
			_ServerServices.Add(Economy = new ServerEconomy(this, TimeSpan.FromMinutes(30f)));
			_ServerServices.Add(Store = new ServerStore(this, TimeSpan.FromMinutes(30f)));
			_ServerServices.Add(Messages = new ServerMessages(this));

			foreach (var ServiceInstance in _ServerServices)
			{
				// Lets any service mark others dirty by type through OnServiceMarkedDirty.
				ServiceInstance.OnMarkServiceDirty += OnServiceMarkedDirty;
			}

			// These casts depend on the concrete types created just above; they send credit,
			// progression, town-progression and stake updates into the owning services through the
			// handlers below.
			var ConvertedEconomy = (ServerEconomy)Economy;
			ConvertedEconomy.OnUserCreditDataUpdated += UserCreditUpdated;

			ConvertedEconomy = (ServerEconomy)Economy;
			ConvertedEconomy.OnUserProgressDataUpdated += UserProgressUpdated;

			var ConvertedHeist = (ServerHeist)Heist;
			ConvertedHeist.OnUserCreditUpdated += UserCreditUpdated;

			ConvertedHeist = (ServerHeist)Heist;
			ConvertedHeist.OnUserProgressionUpdated += UserProgressUpdated;

			ConvertedHeist = (ServerHeist)Heist;
			ConvertedHeist.OnTownProgressionUpdated += TownProgressionUpdated;

			var ConvertedUser = (ServerUser)User;
			ConvertedUser.OnStakeDataUpdated += StakeDataUpdated;

			// Raised only after every service and event hookup exists, so listeners can use the
			// services at once.
			_Notifier.Invoke<IServerInitialisedListener>(T => T.OnServerInitialised(this));
		}

        /// <summary>
        /// Sets dirty every registered service that is an instance of serviceType, including
        /// implementers of an interface; before Initialise the list is null and the call does
        /// nothing.
        /// </summary>
        private void OnServiceMarkedDirty(Type serviceType)
        {
            if (_ServerServices == null)
            {
                return;
            }
            foreach (var Service in _ServerServices.Where(serviceType.IsInstanceOfType))
            {
                Service.SetDirty(true);
            }
        }

        private void UserCreditUpdated(UserCreditData userCreditData)
        {
            ((ServerUser)User).UserCreditData = userCreditData;
        }

        private void UserProgressUpdated(Core.Data.Server.User.UserProgressionData userProgressionData)
        {
            ((ServerUser)User).UserProgressionData = userProgressionData;
        }

        /// <summary>
        /// Entries are keyed by ID and stamped with server-adjusted UTC time, so a later update for
        /// the same ID replaces the earlier one.
        /// </summary>
        private void TownProgressionUpdated(TownProgressionData townProgressionData)
        {
            ((ServerTown)Town).TownProgressionDatas[townProgressionData.ID] = new Tuple<TownProgressionData, DateTime>(townProgressionData, DateTime.UtcNow.AdjustedFromServer());
        }

        /// <summary>
        /// Uses the same keyed replacement as town progression, applied to static town data.
        /// </summary>
        private void TownDataUpdated(TownStaticData townStaticData)
        {
            ((ServerTown)Town).TownStaticDatas[townStaticData.ID] = new Tuple<TownStaticData, DateTime>(townStaticData, DateTime.UtcNow.AdjustedFromServer());
        }

        private void FreeTimerUpdated(FreeCreditTimerData freeData)
        {
            ((ServerEconomy)Economy).FreeCreditTimerData = freeData;
        }

        private void StakeDataUpdated(StakeData data)
        {
            ((ServerSlot)Slot).StakeData = data;
        }

        public string Platform { get; private set; }

        public bool IsStaging()
        {
            // The prefix test ignores case, so "StagingAlpha" counts as staging.
            return ServerEndPoint.ToLowerInvariant().StartsWith("staging");
        }

		/// <summary>
		/// If every attempt fails, no onFailure is passed, so onComplete is not called and only the
		/// failure listeners are told.
		/// </summary>
		public void Announce(Action<InitialConnectionData> onComplete)
		{
			RemoteMethod(() => ServerService.Midavik.Users.Announceplus(ClientGuid), response =>
			{
				// A null result still completes with an empty InitialConnectionData, so callers
				// are not left waiting.
				if (response == null)
				{
					onComplete?.Invoke(new InitialConnectionData());
					return;
				}

				// Runs before the town handlers below, which stamp entries with
				// DateTime.UtcNow.AdjustedFromServer(); a missing server time passes 0.
				ConversionMethods.UpdateDateTimeServerOffset(response.ServerTime ?? 0L);
				var Converted = response.ToData();

				UserCreditUpdated(Converted.CreditData);
				UserProgressUpdated(Converted.UserProgression);

				var MockValue = Converted.TownData;
				TownDataUpdated(MockValue);
			
				var MockValueTwo = Converted.TownProgression;
				TownProgressionUpdated(MockValueTwo);
				((ServerTown)Town).CurrentTownID = Converted.UserProgression.CurrentTown;

				var MockValueThree = Converted.FreeCreditTimers;
				FreeTimerUpdated(MockValueThree);

				var MockValueFour = Converted.Stakes;
				StakeDataUpdated(MockValueFour);

				((ServerEconomy)Economy).ExpiryTime = Converted.EconomyExpiry;
				((ServerHeist)Heist).ExpiryTime = Converted.HeistExpiry;
				((ServerSlot)Slot).ExpiryTime = Converted.SlotExpiry;
				((ServerStore)Store).ExpiryTime = Converted.StoreExpiry;
				((ServerTown)Town).ExpiryTime = Converted.TownExpiry;
				((ServerUser)User).ExpiryTime = Converted.UserExpiry;
				((ServerEconomy)Economy).LevelsRequiredPerTown = Converted.LevelsPerTown;

				// If the server returns a different GUID it replaces the stored one, and
				// ClientGuid reads the new value from then on.
				if (!Converted.GUID.Equals(ClientGuid))
				{
					ClientGuidStorage.Save(Converted.GUID);
				}
				onComplete?.Invoke(response.ToData());
			});
		}

		/// <summary>
		/// Counts RemoteMethod calls whose task has not finished; it goes up on the caller's thread
		/// and down inside the worker while the spin lock is held.
		/// </summary>
		private int _PendingComms;
        /// <summary>
        /// Not readonly because SpinLock is a struct, and Enter and Exit must change this field
        /// rather than a copy.
        /// </summary>
        private SpinLock _Lock;

        private List<IServerService> _ServerServices;

        /// <summary>
        /// True while at least one request task is still retrying or running its callbacks.
        /// </summary>
        public bool AnyCommsPending()
        {
            return _PendingComms > 0;
        }

        /// <summary>
        /// Starts the request on a task and returns at once, so the result arrives only through
        /// onComplete or onFailure.
        /// </summary>
        public void RemoteMethod<TResponseType>(Func<ClientServiceRequest<TResponseType>> method, Action<TResponseType> onComplete, Action onFailure = null) where TResponseType : class
        {
            _PendingComms++;
            Task Comms = new Task(() =>
            {
                var Result = default(TResponseType);
                bool Successful = false;
                // Example: two throws then a success take Retries from 3 to 2 to 1 and then set it
                // to 0 with Successful true, while three throws end at 0 with Successful false.
                // Every exception type is retried.
                var Retries = 3;
                while (Retries > 0)
                {
                    try
                    {
                        // method is called on every attempt, so each retry builds a new request
                        // object.
                        var Request = method();
                        Result = Request.Execute();
                        Retries = 0;
                        Successful = true;
                    }
                    catch (Exception)
                    {
                        Retries--;
                    }
                }

                Lock();
                if (Successful)
                {
                    // The lock is released around the callbacks so user code never runs while the
                    // spin lock is held, and it is taken again only for the counter decrement.
                    Unlock();
                    // A deferred callback may run after the decrement below, so _PendingComms can
                    // reach zero before onComplete has executed.
                    if (!_HeadlessRunning)
                        new TimedCallback(TimeSpan.Zero, () => onComplete?.Invoke(Result));
                    else
                        onComplete?.Invoke(Result);
                    Lock();
                }
                else
                {
                    Unlock();
                    if (!_HeadlessRunning)
                    {
                        new TimedCallback(TimeSpan.Zero, () =>
                        {
                            onFailure?.Invoke();
                            // Failure listeners receive code 0 and a null detail whatever
                            // exception occurred.
                            _Notifier.Invoke<IServerFailureListener>(T => T.OnServerFailed(this, 0, null));
                        });
                    }
                    else
                    {
                        onFailure?.Invoke();
                        _Notifier.Invoke<IServerFailureListener>(T => T.OnServerFailed(this, 0, null));
                    }
                    Lock();
                }
                _PendingComms--;
                Unlock();
            });
            Comms.Start();
        }

        private void Lock()
        {
            var LockTaken = false;
            // The ownership check makes a second Lock on the same thread do nothing, because
            // SpinLock with owner tracking, which is on for a default-initialised field, throws on
            // recursive entry.
            if (!_Lock.IsHeldByCurrentThread)
                _Lock.Enter(ref LockTaken);
        }

        private void Unlock()
        {
            // An Unlock from a thread that does not own the lock does nothing instead of throwing.
            if (_Lock.IsHeldByCurrentThread)
                _Lock.Exit();
        }

        public void RegisterListener(IServerListener listener)
        {
            _Notifier.Register(listener);
        }

        public void DeregisterListener(IServerListener listener)
        {
            _Notifier.Deregister(listener);
        }
    }
}
