/*
 * Runs a town. On entry it may first claim a one-off legacy bonus from server messages, add the
 * credit and show an information popup; dismissing that popup resumes entry. It then fetches user
 * progression and, when a player is first seen as prestige, shows a player-journey popup before
 * the town instance starts. The town instance reports where the player chose to go, and this state
 * starts the matching slot, heist, world-map or town transition, restarts the town when a
 * transition fails, and hands over to the next state when one completes. On exit it unloads the
 * town's asset packs, keeping the shared packs when moving to another town.
 */
using System;
using System.Linq;
using Core.Common.Helper;
using Core;
using Core.Data.Server.Messages;
using Core.Data.Server.Responses;
using Core.Data.Server.Town;
using Core.Data.Town;
using Core.Interfaces.Core.Data;
using Core.Interfaces.GameStructure;
using Core.Interfaces.PlayerJourney;
using Core.Interfaces.Server;
using Core.Interfaces.Towns;
using Core.Interfaces.Towns.Instance;
using Core.Interfaces.Transitions;
using Core.Interfaces.UI;
using Core.Interfaces.UI.Components;
using Core.Interfaces.UI.Popups;
using Kraken.Core.Assets;
using Kraken.Core.GameLogic;
using Kraken.Core.GameLogic.States;
using Kraken.Core.Language;
using Kraken.Core.SlotTemplate.States.DefaultStates;
using LobbyCore.States.Heist;
using LobbyCore.States.Slot;
using LobbyCore.States.WorldMap;
using Core.Interfaces;
using Core.Data.Server.User;

namespace LobbyCore.States.Town
{
	public class CoreTownState : BaseState, ITownCompleteListener, ITownToWorldMapTransitionListener, ITownToHeistTransitionListener, ITownToSlotTransitionListener, IInformationPopupListener, ITownToTownTransitionListener
	{
		/// <summary>
		/// Data key set once a legacy bonus is claimed; until it holds true, every entry queries
		/// server messages.
		/// </summary>
		private const string DATA_KEY_NAME = "LegacyPlayerFirstTime";
		/// <summary>
		/// Prestige status saved on the previous entry, used to detect the change from non-prestige
		/// to prestige.
		/// </summary>
		private const string PRE_PRESTIGE_PLAYER = "PreviousPrestigePlayerTownEnter";
		private readonly IMediator _Mediator;
		private readonly string _TownId;

		private TownSlotData _SlotData;
		private ITownInstance _TownInstance;
		private ITownToWorldMapTransition _WorldMapTransition;
		private ITownToSlotTransition _SlotTransition;
		private ITownToHeistTransition _HeistTransition;
		private TownHeistData _HeistData;
		private IInformationPopup _LegacyBonusMessage;
		private ITownToTownTransition _TownToTownTransition;
		/// <summary>
		/// Set only for town-to-town travel; OnExit uses it to keep the shared town packs loaded.
		/// </summary>
		private string _NextTown;

		public CoreTownState(IMediator mediator, string townId)
			: base("CoreTownState")
		{
			_Mediator = mediator;
			_TownId = townId;
		}

		protected override void OnEnter()
		{
			base.OnEnter();

            object seenLegacy = DataManager.GetGameValue(DATA_KEY_NAME);

			// Only a stored true skips the check; a missing or non-bool value goes through the
			// legacy popup path.
			if (seenLegacy != null && (seenLegacy is bool && (bool)seenLegacy))
			{
                
				AttemptEnterTown();
				return;
			}
			ShowLegacyPopup(AttemptEnterTown);
		}

		private void ShowLegacyPopup(Action onComplete)
		{
			var server = _Mediator.GetService<IServer>();
			server.Messages.GetMessages(messages =>
			{
				// Takes the first bonus whose voucher ID is "LegacyBonus"; with no messages, no
				// bonuses or no match, entry goes on without setting the flag.
				ServerBonusData legacy = messages?.Bonuses?.FirstOrDefault(s => s.BonusVoucher.BonusID == "LegacyBonus");
				if (legacy == null)
				{
					onComplete?.Invoke();
					return;
				}

				server.Messages.ClaimLegacyMessage(legacy.Code, claimResult =>
				{
					DataManager.SetGameValue(DATA_KEY_NAME, true);
					// A missing voucher or cash bonus credits 0; the credit display takes one
					// second to add the amount.
					var credit = (long?)claimResult.BonusVoucher?.CashBonus ?? 0;
					_Mediator.GetService<IGameUI>().Get<ICreditComponent>()
						.AddCredit(credit, TimeSpan.FromSeconds(1));

					_LegacyBonusMessage = _Mediator.Create<IInformationPopup>();
					// If formatting fails, the popup still shows with empty text, so its dismissal
					// still resumes entry through OnDismissed.
					string content = "";
					try
					{
						content = string.Format(LanguageManager.GetString("Legacy_Player_Message"), credit);
					}
					catch (FormatException) //Ignore this exception, we just want to make sure the business-ends of the program aren't impeded.
					{ }
					_LegacyBonusMessage.RegisterListener(this);
					// onComplete is not called on this path; entry resumes when the popup is
					// dismissed.
					_LegacyBonusMessage.Display(content);
				});
			});
		}

		private void AttemptEnterTown()
		{
			_Mediator.GetService<IServer>().User.GetUserProgression(
				 progressionData => 
				 {
					  // Read before being overwritten below: a stored false with progression now
					  // prestige shows the journey popup once, and later entries read true and
					  // skip it.
					  bool wasPrestige = DataManagerExt.GetValue<bool>(PRE_PRESTIGE_PLAYER);
					  bool isPrestige = progressionData.IsPrestige();
					  DataManager.SetGameValue(PRE_PRESTIGE_PLAYER, isPrestige);
					  if (!wasPrestige && isPrestige)
					  {
						   var playerJourney = _Mediator.GetService<IPlayerJourneyRecord>();

						   if (!playerJourney.IsComplete(Core.Data.PlayerJourney.PlayerJourneyStep.COLLECT_LEGACY_CREDITS))
						   {
								var journeyRecord = _Mediator.Create<IPlayerJourneyPopup>();
								// Entry waits until the journey step completes; the step is then
								// recorded, so the popup is not shown again.
								journeyRecord.OnStepComplete += step =>
								 {
									 playerJourney.Complete(Core.Data.PlayerJourney.PlayerJourneyStep.COLLECT_LEGACY_CREDITS);
									 EnterTown();
								 };
								journeyRecord.Display(Core.Data.PlayerJourney.PlayerJourneyStep.COLLECT_LEGACY_CREDITS);                              
						   }
						   else
						   {
								EnterTown();
						   }                          
					  }
					  else
					  {
						   EnterTown();
					  }
				 }, true
				 );
		}

		private void EnterTown()
		{
			_TownInstance = _Mediator.GetService<ITownInstance>();
			_TownInstance.RegisterListener(this);
			_TownInstance.Start();
			// Logs each slot as open or locked and each heist, for example "buildings s1 (open),
			// s2 (locked), h1 (heist)".
			Kraken.Core.ErrorManagement.Logger.Log($"CoreTownState: town {_TownId}, buildings " + string.Join(", ", _TownInstance.TownData.SlotData.Select(s => $"{s.ID} ({(s.Unlocked ? "open" : "locked")})").Concat(_TownInstance.TownData.HeistData.Select(h => $"{h.ID} (heist)"))));
		}

		public void OnTownComplete(TravelDestination destination, string id = "")
		{
			switch (destination)
			{
				case TravelDestination.SLOT:

					// Slot and heist data are looked up by the id the town passes along with its
					// destination.
					_SlotData = _TownInstance.TownData.SlotData.FirstOrDefault(s => s.ID == id);
					_SlotTransition = _Mediator.Create<ITownToSlotTransition>();
					_SlotTransition.RegisterListener(this);
					_SlotTransition.Start(_Mediator, _SlotData.ID, _SlotData.NrgsId, _TownId);
					break;

				case TravelDestination.HEIST:

					_HeistData = _TownInstance.TownData.HeistData.FirstOrDefault(s => s.ID == id);
					_HeistTransition = _Mediator.Create<ITownToHeistTransition>();
					_HeistTransition.RegisterListener(this);
					_HeistTransition.Start(_Mediator, _TownId, _HeistData);
					break;

				case TravelDestination.WORLD:

					_WorldMapTransition = _Mediator.Create<ITownToWorldMapTransition>();
					_WorldMapTransition.RegisterListener(this);
					_WorldMapTransition.Start(_Mediator);
					break;

				case TravelDestination.TOWN:
					// Kept so the completed transition can build the next town state, and so
					// OnExit can tell this is town-to-town travel.
					_NextTown = id;
					_TownToTownTransition = _Mediator.Create<ITownToTownTransition>();
					_TownToTownTransition.RegisterListener(this);
					_TownToTownTransition.Start(_Mediator, id);
					break;

				default:

					throw new ArgumentOutOfRangeException("destination", destination, null);
			}
		}

		protected override void OnExit()
		{
			base.OnExit();

			_LegacyBonusMessage?.DeregisterListener(this);
			_LegacyBonusMessage?.Dispose();
			_LegacyBonusMessage = null;

			if (_TownInstance != null)
			{
				_Mediator.DestroyService<ITownInstance>();
				_TownInstance = null;
			}

			// Each town has three packs, its ID and its ID prefixed with "X" and "A"; these are
			// unloaded on every exit.
			AssetPack.UnloadAssetPack(_TownId);
			AssetPack.UnloadAssetPack("X" + _TownId);
			AssetPack.UnloadAssetPack("A" + _TownId);

			// Moving to another town returns here, leaving the shared town and popup packs loaded
			// for the next town state.
			if (!string.IsNullOrEmpty(_NextTown))
			{
				return;
			}

			AssetPack.UnloadAssetPack("TownCore");
			AssetPack.UnloadAssetPack("XTownCore");
			AssetPack.UnloadAssetPack("PlayerJourneyPagesTown");
			AssetPack.UnloadAssetPack("PlayerJourneyPagesHighRoller");

			AssetPack.UnloadAssetPack("HighRollerPopup.pack");
			AssetPack.UnloadAssetPack("XHighRollerPopup.pack");
			AssetPack.UnloadAssetPack("InsufficientFundsPopup.pack");
			AssetPack.UnloadAssetPack("XInsufficientFundsPopup.pack");
		}

		public void OnTownToWorldMapTransitionFailed(ITownToWorldMapTransition transition)
		{
			_WorldMapTransition.DeregisterListener(this);

			// A failed transition restarts the same town instance, so the player stays in this
			// town.
			_TownInstance.Start();
		}

		public void OnTownToWorldMapTransitionComplete(ITownToWorldMapTransition transition)
		{
			_WorldMapTransition.DeregisterListener(this);

			SetNextGameState(new CoreWorldMapState(_Mediator, _TownId));

			EndState = true;
		}

		public void OnTownToSlotTransitionFailed(ITownToSlotTransition transition)
		{
			_SlotTransition.DeregisterListener(this);

			_TownInstance.Start();
		}

		public void OnTownToSlotTransitionComplete(ITownToSlotTransition transition)
		{
			_SlotTransition.DeregisterListener(this);

			SetNextGameState(new CoreSlotState(_Mediator, _SlotData.ID, _TownId));

			EndState = true;

			if (_TownInstance == null)
			{
				return;
			}
			// The town service is destroyed here rather than in OnExit; the null check there then
			// skips a second destroy.
			_Mediator.DestroyService<ITownInstance>();
			_TownInstance = null;
		}

		public override void Update(TimeSpan timeSinceUpdate)
		{
		}

		public void OnLoadFailure(ITownToHeistTransition transition)
		{
		}

		public void OnLoadCompleted(ITownToHeistTransition transition)
		{
			_HeistTransition.DeregisterListener(this);

			SetNextGameState(new CoreHeistState(_Mediator, _TownId, _HeistData));

			EndState = true;
		}

		public void OnDismissed(IInformationPopup popup)
		{
			_LegacyBonusMessage.DeregisterListener(this);
			_LegacyBonusMessage.Dispose();
			_LegacyBonusMessage = null;

			// Entry resumes here once the legacy popup is dismissed.
			AttemptEnterTown();
		}

		public void OnTownToTownTransitionFailed(ITownToTownTransition transition)
		{
			_TownToTownTransition.DeregisterListener(this);
			_TownInstance.Start();
		}

		public void OnTownToTownTransitionTownLoaded(ITownToTownTransition transition)
		{
			// Destroys the current town service once the next town has loaded, before the
			// transition completes; the null check prevents a second destroy.
			if (_TownInstance == null)
			{
				return;
			}
			_Mediator.DestroyService<ITownInstance>();
			_TownInstance = null;
		}

		public void OnTownToTownTransitionComplete(ITownToTownTransition transition)
		{
			_TownToTownTransition.DeregisterListener(this);

			// The next state gets the destination town ID recorded when the travel started.
			SetNextGameState(new CoreTownState(_Mediator, _NextTown));

			EndState = true;
		}
	}
}
