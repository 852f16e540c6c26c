namespace Core.Common.Transitions
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Assets;
	using Core.Common.Objects.Data;
	using Core.Data.PlayerJourney;
	using Core.Data.Server;
	using Core.Data.Server.Town;
	using Core.Data.Server.User;
	using Core.Data.Server.Wrappers;
	using Core.Interfaces;
	using Core.Interfaces.Core;
	using Core.Interfaces.Core.Data;
	using Core.Interfaces.Core.GameEvents;
	using Core.Interfaces.GameStructure;
	using Core.Interfaces.HighRoller;
	using Core.Interfaces.Platform.Services;
	using Core.Interfaces.Server;
	using Core.Interfaces.Server.Content;
	using Core.Interfaces.Towns.Instance;
	using Core.Interfaces.Transitions;
	using Core.Interfaces.UI;
	using Core.Interfaces.UI.Components;
	using Core.Interfaces.UI.Services;
	using Core.Resources;
	using Data.GameEvents;
	using Kraken.Core.GameLogic;
	using Kraken.Core.Input;
	using Kraken.Core.Interfaces;

	/// <summary>
	/// Slot to town transition process
	/// </summary>
	public class SlotToTownTransition : ISlotToTownTransition, ILoadingTransitionListener
	{
		#region Members
		/// <summary>
		/// The download progress total
		/// </summary>
		private float _DownloadProgressTotal = 0.5f;

		/// <summary>
		/// The load progress total
		/// </summary>
		private float _LoadProgressTotal = 0.5f;

		/// <summary>
		/// The mediator
		/// </summary>
		private IMediator _Mediator;

		/// <summary>
		/// The list of listeners for the transition
		/// </summary>
		private readonly List<ISlotToTownTransitionListener> _Listeners = new List<ISlotToTownTransitionListener>();

		/// <summary>
		/// The loading transition
		/// </summary>
		private ILoadingTransition _LoadingTransition;

		/// <summary>
		/// The town data used to prepare town once assets are loaded
		/// </summary>
		private TownData _TownData;

		/// <summary>
		/// The user credit data used to prepare town once assets are loaded
		/// </summary>
		private UserCreditData _UserCreditData;

		/// <summary>
		/// The user progression data used to prepare town once assets are loaded
		/// </summary>
		private UserProgressionData _UserProgressionData;

		/// <summary>
		/// The town identifier
		/// </summary>
		private string _TownId;

		/// <summary>
		/// The slot identifier
		/// </summary>
		private string _SlotId;

		/// <summary>
		/// Total progress of the loading
		/// </summary>
		private float _TotalProgress;
		#endregion

		#region Methods

		/// <summary>
		/// Starts the specified mediator.
		/// </summary>
		/// <param name="mediator">The mediator.</param>
		/// <param name="townId">The town identifier.</param>
		/// <param name="slotId">The slot identifier.</param>
		public void Start(IMediator mediator, string townId, string slotId)
		{
			this._Mediator = mediator;
			this._TownId = townId;
			this._SlotId = slotId;

			InputManager.ToggleInputLock(true);

			this._LoadingTransition = this._Mediator.Create<ILoadingTransition>();
			this._TotalProgress = 0.0f;
			this._LoadingTransition.SetLoadProgress(this._TotalProgress);
			this._LoadingTransition.RegisterListener(this);
			this._LoadingTransition.Start(mediator);
		}

		/// <summary>
		/// Called when loading transition starts complete.
		/// </summary>
		/// <param name="transition">The loading transition.</param>
		public void OnLoadStartComplete(ILoadingTransition transition)
		{
			this._Mediator.GetService<IServer>().Town.GetFullTownData(this._TownId, this.OnTownDataReceived, false);
		}

		/// <summary>
		/// Called when loading transition completes
		/// </summary>
		/// <param name="transition">The loading transition.</param>
		public void OnTransitionComplete(ILoadingTransition transition)
		{
			for (var i = this._Listeners.Count - 1; i >= 0; --i)
			{
				this._Listeners[i].OnSlotToTownTransitionComplete(this);
			}

			this.Dispose();
		}

		/// <summary>
		/// Called when town data is received.
		/// </summary>
		/// <param name="townData">The townData model.</param>
		private void OnTownDataReceived(TownData townData)
		{
			this._TownData = townData;

			this._Mediator.GetService<IServer>().User.GetUserCredit(this.OnUserCreditReceived, true);
		}

		/// <summary>
		/// Called when User credit is received.
		/// </summary>
		/// <param name="data">The data.</param>
		private void OnUserCreditReceived(UserCreditData data)
		{
			this._UserCreditData = data;

			this._Mediator.GetService<IServer>().User.GetUserProgression(this.OnUserProgressionReceived, true);
		}

		/// <summary>
		/// Called when user progression is received.
		/// </summary>
		/// <param name="data">The data.</param>
		private void OnUserProgressionReceived(UserProgressionData data)
		{
			this._UserProgressionData = data;

			this.StartLoadingAssets();
		}

		/// <summary>
		/// Starts loading assets for this slot.
		/// </summary>
		private void StartLoadingAssets()
		{
			var loader = this._Mediator.GetService<IServer>().Content;

			var packDetails = new List<Tuple<string, string>>()
			{
				new Tuple<string, string>("Content/Graphics/TownCore.pack", "TownCore"),
				new Tuple<string, string>("Content/XML/XTownCore.pack", "XTownCore"),
				new Tuple<string, string>("Content/Graphics/" + this._TownId + ".pack", this._TownId),
				new Tuple<string, string>("Content/Audio/A" + this._TownId + ".pack", "A" + this._TownId),
				new Tuple<string, string>("Content/XML/X" + this._TownId + ".pack", "X" + this._TownId),
				new Tuple<string, string>("Content/Graphics/HighRollerPopup.pack", "HighRollerPopup"),
				new Tuple<string, string>("Content/XML/XHighRollerPopup.pack", "XHighRollerPopup"),
				new Tuple<string, string>("Content/Graphics/InsufficientFundsPopup.pack", "InsufficientFundsPopup"),
				new Tuple<string, string>("Content/XML/XInsufficientFundsPopup.pack", "XInsufficientFundsPopup")
			};

			var playerJourneyRecord = this._Mediator.GetService<IPlayerJourneyRecord>();
			if (!playerJourneyRecord.IsComplete(PlayerJourneyStep.HIGHROLLER) && this._TownData.HighRoller)
			{
				packDetails.Add(new Tuple<string, string>("Content/Graphics/PlayerJourneyPagesHighRoller.pack", "PlayerJourneyPagesHighRoller"));
			}

			var version = this._Mediator.GetService<IVersionHandler>().GetVersion();
			var serialisedVersion = new Version(version).SerialiseVersion();

			var downloadTracker = new DownloadTracker(loader);
			downloadTracker.AddPack(packDetails.Select(s => new Tuple<string, string, int>(s.Item1, s.Item2, serialisedVersion)).ToArray());
			downloadTracker.OnDownloadProgress += this.OnDownloadProgress;
			downloadTracker.OnDownloadComplete += () =>
			{
				var remoteLoader = new RemoteLoadingTracker(loader, false);
				remoteLoader.AddPacks(packDetails.ToArray());

				remoteLoader.OnLoad(this.OnLoadProgress);
				remoteLoader.OnComplete(this.OnLoadingComplete);
				remoteLoader.Run();
			};
			downloadTracker.Run();
		}

		/// <summary>
		/// Handles progression of downloading the loaded assets
		/// </summary>
		/// <param name="progress">Download progress</param>
		private void OnDownloadProgress(float progress)
		{
			this._TotalProgress = progress * this._DownloadProgressTotal;
			this._LoadingTransition.SetLoadProgress(this._TotalProgress);
		}

		/// <summary>
		/// Handles progression of loading the loaded assets
		/// </summary>
		/// <param name="name">Name of item loaded</param>
		/// <param name="progress">Loading progress</param>
		private void OnLoadProgress(string name, float progress)
		{
			this._TotalProgress = progress * this._LoadProgressTotal + this._DownloadProgressTotal;
			this._LoadingTransition.SetLoadProgress(this._TotalProgress);
		}

		/// <summary>
		/// Called when on loading complete.
		/// </summary>
		private void OnLoadingComplete()
		{
			this.PrepareTown();
		}

		/// <summary>
		/// Prepares the town.
		/// </summary>
		private void PrepareTown()
		{
			this._Mediator.GetService<ITownInstance>().SetData(this._TownData, this._UserProgressionData, this._SlotId);

			var gameUI = this._Mediator.GetService<IGameUI>();

			// XP
			gameUI.Get<IXpComponent>().ResetBar(this._UserProgressionData);
			gameUI.Get<IXpComponent>().SetDisplayLevel(this._UserProgressionData, false);

			// Keys And Coins
			gameUI.Get<IKeysComponent>().SetKeys(this._UserCreditData.Keys, TimeSpan.Zero, false);
			gameUI.Get<ICreditComponent>().SetCredit(this._UserCreditData.Coins, TimeSpan.Zero, false);

			gameUI.ApplyConfiguration(this._TownData.HighRoller ? UIConfigNames.TownIdleHighRoller : UIConfigNames.TownIdle);
			gameUI.Visible = true;

			this._LoadingTransition.Close();

            this._Mediator.GetService<IPlayerEventService>().TriggerEvent(PlayerEvent.Type.LOCATION_CHANGED, new PlayerLocationData(GameArea.TOWN, this._TownId));
		}
		#endregion

		#region INotifier
		/// <summary>
		/// Add a listener to the transition's notifications
		/// </summary>
		/// <param name="listener">An instance of <see cref="ISlotToTownTransitionListener"/>.</param>
		public void RegisterListener(ISlotToTownTransitionListener listener)
		{
			if (!this._Listeners.Contains(listener))
			{
				this._Listeners.Add(listener);
			}
		}

		/// <summary>
		/// Remove a listener from the transition's notifications
		/// </summary>
		/// <param name="listener">An instance of <see cref="ISlotToTownTransitionListener"/>.</param>
		public void DeregisterListener(ISlotToTownTransitionListener listener)
		{
			if (this._Listeners.Contains(listener))
			{
				this._Listeners.Remove(listener);
			}
		}

		#endregion

		#region IDisposable
		/// <summary>
		/// Dispose of all transition elements.
		/// </summary>
		public void Dispose()
		{
			this._LoadingTransition?.DeregisterListener(this);
			this._LoadingTransition?.Dispose();

			this._LoadingTransition = null;

			InputManager.ToggleInputLock(false);
		}

		public void OnServerFailed(IServer server, int failCode, string payload)
		{
			this.Dispose();
			for (int i = this._Listeners.Count -1; i >= 0; i--)
			{
				this._Listeners[i].OnSlotToTownTransitionFailed(this);
			}
		}

		#endregion
	}
}
