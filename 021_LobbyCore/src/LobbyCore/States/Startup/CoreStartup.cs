/*
 * Drives app startup: on entry it gets the startup service from the mediator, registers as its
 * listener and starts it. When startup reports a town ID, it starts a startup-to-town transition
 * and fires the game-launch player event. A failed transition is replaced by a fresh one, and a
 * completed one queues the town state, or the world-map state on the world-map path, and ends this
 * state. The startup service is deregistered and disposed on exit.
 */
using Core;
using Core.Data.GameEvents;
using Core.Data.Town;
using Core.Interfaces.Core;
using Core.Interfaces.Core.Data;
using Core.Interfaces.Core.GameEvents;
using Core.Interfaces.GameStructure;
using Core.Interfaces.Server;
using Core.Interfaces.Transitions;
using Core.Interfaces.UI;
using Core.Interfaces.UI.Popups;
using Kraken.Core.Language;
using Kraken.Core.GameLogic.States;
using Kraken.Core.SlotTemplate.States.DefaultStates;
using LobbyCore.States.Town;
using LobbyCore.States.WorldMap;
using System;
using Core.Interfaces;

namespace LobbyCore.States.Startup
{
	public class CoreStartup : BaseState, IStartupListeners, IStartupToTownTransitionListener, IStartupToWorldMapTransitionListener
	{
		private readonly IMediator _Mediator;

		private IStartupInstance _Startup;
		private IStartupToTownTransition _TownTransition;
		private IStartupToWorldMapTransition _WorldMapTransition;
		/// <summary>
		/// Town ID reported by startup completion, reused by transition retries and passed on to
		/// the next state.
		/// </summary>
		private string _TownId;

		public CoreStartup(IMediator mediator)
			: base("GSStartup")
		{
			_Mediator = mediator;
		}

		protected override void OnEnter()
		{
			base.OnEnter();

			_Startup = _Mediator.GetService<IStartupInstance>();
			_Startup.RegisterListener(this);
			_Startup.Start(_Mediator);
		}

		public void OnStartupComplete(string townID)
		{
			// Stored before the transition starts so a retry after failure can start again for the
			// same town.
			_TownId = townID;
			_TownTransition = _Mediator.Create<IStartupToTownTransition>();
			_TownTransition.RegisterListener(this);
			_TownTransition.Start(_Mediator, _TownId);
			_Mediator.GetService<IPlayerEventService>().TriggerEvent(PlayerEvent.Type.GAME_LAUNCH);
		}

		protected override void OnExit()
		{
			base.OnExit(); 
			_Startup.DeregisterListener(this);
			_Startup.Dispose();
		}

		public void OnStartupToTownTransitionFailed(IStartupToTownTransition transition)
		{
			// The failed transition is dropped and a new one is started for the same town; this
			// repeats on every failure, with no limit.
			_TownTransition.DeregisterListener(this);
			_TownTransition = _Mediator.Create<IStartupToTownTransition>();
			_TownTransition.RegisterListener(this);
			_TownTransition.Start(_Mediator, _TownId);
		}

		public void OnStartupToTownTransitionComplete(IStartupToTownTransition transition)
		{
			_TownTransition.DeregisterListener(this);

			SetNextGameState(new CoreTownState(_Mediator, _TownId));

			EndState = true;
		}

		public void OnStartupToWorldMapTransitionFailed(IStartupToWorldMapTransition transition)
		{
			_WorldMapTransition = _Mediator.Create<IStartupToWorldMapTransition>();
			_WorldMapTransition.RegisterListener(this);
			_WorldMapTransition.Start(_Mediator);
		}

		public void OnStartToWorldMapTransitionComplete(IStartupToWorldMapTransition transition)
		{
			_WorldMapTransition.DeregisterListener(this);

			SetNextGameState(new CoreWorldMapState(_Mediator, _TownId));

			EndState = true;
		}
	}
}
