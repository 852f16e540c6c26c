/*
 * Drives client startup as a chain of callbacks: load the local packs, set up the rating prompt
 * and player alert, create the splash screen, and announce the client version to the server. After
 * the announce it initialises the server, then runs a state stack of app-validity, GDPR and
 * initial-settings checks. When that stack completes, it fetches the user's progression, requests
 * travel to the current town, and passes the resulting town ID to every registered listener. Each
 * stage starts from the previous stage's callback and uses the mediator stored by Start.
 */
using Core.Interfaces;
using System;
using System.Collections.Generic;
using Core.Common.Objects.Development;
using Core.Data.Server.Responses;
using Core.Data.Server.User;
using Core.Interfaces.Announce;
using Core.Interfaces.Core.Data;
using Core.Interfaces.GameStructure;
using Core.Interfaces.Platform.Services;
using Core.Interfaces.Scenes;
using Core.Interfaces.Server;
using Kraken.Core.ErrorManagement;
using Kraken.Core.GameLogic;
using Kraken.Core.Language;
using Kraken.Core.Platform.Rating;
using Kraken.Core.SlotTemplate.States;
using LobbyCore.Startup.Loading;
using LobbyCore.States.Startup.Substates;

namespace LobbyCore.Startup
{
	public sealed class StartupInstance : Kraken.Core.Object, IStartupInstance
	{
		#region Private Instanced Variables

		private IMediator _Mediator;

		private ISplashScreen _SplashScreen;
		private StateStack _StartupStateStack;
		private bool _StateFlowCompleted;

		private LoadAllLocalAssets _LoadAllLocalAssets;

		private string _TownID;

		#endregion //Private Instanced Variables

		#region Listener

		private readonly List<IStartupListeners> _Listeners = new List<IStartupListeners>();

		#endregion //Listener

		public StartupInstance() { }

		#region Overrides

		/// <summary>
		/// Dispose expects Start to have run and the local-pack callback to have created the splash
		/// screen, because it uses both _SplashScreen and _LoadAllLocalAssets without checks.
		/// </summary>
		public override void Dispose()
		{
			_Disposed = true;
			_SplashScreen.Dispose();
			_SplashScreen = null;
			_Listeners.Clear();
			_LoadAllLocalAssets.Dispose();
		}

		#endregion //Overrides

		#region Public Method

		public void Start(IMediator mediator)
		{
			_Mediator = mediator;

			// Debug content is wanted in debug or non-public builds. It is also wanted when the
			// "Development" INI value is a string that bool.TryParse reads as true, such as "true"
			// or "True". A missing, non-string or unparsable value leaves the flag unchanged.
			bool isDebugScene = GameCore.Debug || !GameCore.PublicBuild;

			{
				object val = DataManager.GetINIValue("Development");
				bool isDevelopment;

				isDebugScene |= val is string inival && bool.TryParse(inival, out isDevelopment) && isDevelopment;
			}

			_LoadAllLocalAssets = new LoadAllLocalAssets(isDebugScene);
			_LoadAllLocalAssets.Load((bool includeDebugScene) =>
			{
				_Mediator.GetService<IRatingService>().Init(new RatingSettings(0, "Cops 'n' Robbers: World Tour")
				{
					MessageTitle = "Cops 'n' Robbers: World Tour",
					Message = LanguageManager.GetString("RatingMessage"),
					RateText = LanguageManager.GetString("RatingRateButton"),
					CancelText = LanguageManager.GetString("RatingCancelButton"),
					RateLaterText = LanguageManager.GetString("RatingLaterButton"),
					DaysUntilPrompt = 3,
					EventsUntilPrompt = 50,
					LaunchesUntilPrompt = 20
				});
				
				
				IPlayerAlert playerAlert = _Mediator.GetService<IPlayerAlert>();
				playerAlert.SetMediator(_Mediator);
				playerAlert.Visible = true;
				_SplashScreen = _Mediator.Create<ISplashScreen>();

				IAnnouncer announcer = _Mediator.GetService<IAnnouncer>();
				Version version = new Version(_Mediator.GetService<IVersionHandler>().GetVersion());

				announcer.Announce(version, (AnnounceCompatibilityResponse announceResponse) =>
				{
						// The announce response is handed to a zero-delay timed callback rather
						// than handled inline. The debug scene appears only on a staging server
						// and only when debug packs were requested.
						new Kraken.Core.Events.TimedCallback(TimeSpan.Zero, () =>
						{
							OnClientAnnounced(announceResponse);
							if (_Mediator.GetService<IServer>().IsStaging() && includeDebugScene)
							{
								new DebugScene().Visible = true;
							}
						});
				});
			});
		}

		private void OnClientAnnounced(AnnounceCompatibilityResponse announceResponse)
		{
			Kraken.Core.ErrorManagement.Logger.Log($"Startup: announced, server {announceResponse.Project}/{announceResponse.EndPoint}");
			// The server is initialised with the announced project and endpoint before the state
			// stack starts, so the later progression and travel requests go to that endpoint.
			_Mediator.GetService<IServer>().Initialise(_Mediator, announceResponse.Project, announceResponse.EndPoint, false);

			StartLoadingStates(announceResponse.ClientCompatibility);
		}

		private void StartLoadingStates(ClientCompatibilityResponse clientCompatibility)
		{
			_StartupStateStack = new StateStack();
			_StartupStateStack.SetStateList(new List<Kraken.Core.SlotTemplate.States.DefaultStates.BaseState>
			{
				new CoreSubCheckAppValid(_Mediator, clientCompatibility),
				new CoreSubCheckGDPR(_Mediator),
				new CoreSubApplyInitialSettings(_Mediator),
			});
			// Setting the flag before the call lets the guard in AttemptTravelToInitialTown pass.
			// Travel therefore begins only after the whole state list has completed.
			_StartupStateStack.OnSystemComplete += (StateStack s) =>
			{
				_StateFlowCompleted = true;
				AttemptTravelToInitialTown();
			};
			_StartupStateStack.Start(null);
		}
		

		/// <summary>
		/// Once the startup state flow is complete, fetches the player's progression, travels to the
		/// player's current town and notifies the listeners that startup is complete.
		/// </summary>
		private void AttemptTravelToInitialTown()
		{
			if (_StateFlowCompleted)
			{
				_Mediator.GetService<IServer>().User.GetUserProgression(delegate (UserProgressionData s)
				{
					_TownID = s.CurrentTown;

					_Mediator.GetService<IServer>().Town.RequestTownTravel((obj) =>
					{
						// Walking the list backwards means a listener that removes itself during
						// its own call does not shift the listeners still waiting to be notified.
						for (int i = _Listeners.Count -1; i >= 0; i--)
						{
							_Listeners[i].OnStartupComplete(obj.TownProgressionData.ID);
						}
					}, _TownID);
				}, true);
			}
		}

		public void RegisterListener(IStartupListeners listener)
		{
			// Registering the same listener twice has no effect, so each listener is notified
			// once.
			if (!_Listeners.Contains(listener))
			{
				_Listeners.Add(listener);
			}
		}

		public void DeregisterListener(IStartupListeners listener)
		{
			// Deregistering a listener that was never registered does nothing.
			if (_Listeners.Contains(listener))
			{
				_Listeners.Remove(listener);
			}
		}

		#endregion
	}
}
