/*
 * Runs one slot game as a state and returns to a town when it ends. OnEnter takes the slot
 * instance and credit wheel from the mediator and registers with both. If the player has not
 * finished the SLOT journey step, the slot starts only after the journey popup reports that step
 * complete; otherwise it starts at once. When the slot reports a TOWN destination, a slot-to-town
 * transition runs; if it fails, it is retried with the origin town, and on success the next state
 * becomes a CoreTownState. OnExit reverses the setup, removes the slot instance service and
 * unloads slot asset packs.
 */
#region

using Core.Data.PlayerJourney;
using Core.Data.Slots;
using Core.Interfaces;
using Core.Interfaces.GameStructure;
using Core.Interfaces.PlayerJourney;
using Core.Interfaces.Slots;
using Core.Interfaces.Slots.Web;
using Core.Interfaces.Slots.Messengers;
using Core.Interfaces.Transitions;
using Core.Interfaces.UI;
using Core.Interfaces.UI.CreditWheel;
using Kraken.Core.Assets;
using Kraken.Core.Graphics;
using Kraken.Core.SlotTemplate.States.DefaultStates;
using Core.Resources;
using LobbyCore.States.Town;
using Core.Data.Town;
using Kraken.Core.GameLogic.States;

#endregion

namespace LobbyCore.States.Slot
{
    /// <summary>
    /// Main slot game state logic class.
    /// Manages the active game part of slots.
    /// </summary>
    public class CoreSlotState : BaseState, ISlotCompleteListener, ISlotToTownTransitionListener, ITransitionListener, IPlayerJourneyPopupListener
    {
        private readonly IMediator _Mediator;
        private readonly string    _SlotId;

        private ISlotInstance              _SlotInstance;
        private ISlotToTownTransition      _SlotToTownTransition;
        private readonly string            _TownId;
        /// <summary>
        /// Town reached on completion: the id given by the slot, or the origin town when that id is
        /// empty or a transition has failed.
        /// </summary>
        private string                     _DestinationTownId;
        private IPlayerJourneyRecord       _PlayerJourneyRecord;
        private ICreditWheelScene          _CreditWheelScene;

        public CoreSlotState(IMediator mediator, string slotId, string townId) : base("CoreSlotState")
        {
            _Mediator  = mediator;
            _TownId    = townId;
            _SlotId    = slotId;
        }

        protected override void OnEnter()
        {
            base.OnEnter();

            // The window's clear colour is set to all zeros while the slot runs; OnExit sets it
            // back to (0, 0, 0, 1).
            GraphicsManager.GetWindow(0).GetRenderEngine().SetClearColour(new Colour(0, 0, 0, 0));

            _CreditWheelScene = _Mediator.GetService<ICreditWheelScene>();
            _CreditWheelScene.RegisterListener(this);

            // This transition is created without a listener, and OnSlotComplete replaces it with a
            // new, registered one before starting it.
            _SlotToTownTransition = _Mediator.Create<ISlotToTownTransition>();
            _SlotInstance = _Mediator.GetService<ISlotInstance>();
            _SlotInstance.RegisterListener(this);

            _PlayerJourneyRecord = _Mediator.GetService<IPlayerJourneyRecord>();
            // The SLOT journey step acts as a gate. While it is incomplete, a popup is shown and
            // _SlotInstance.Start is delayed until OnPlayerJourneyStepComplete runs.
            if (!_PlayerJourneyRecord.IsComplete(PlayerJourneyStep.SLOT))
            {
                var playerJourneyPopupInstance = _Mediator.Create<IPlayerJourneyPopup>();
                playerJourneyPopupInstance.RegisterListener(this);
                playerJourneyPopupInstance.Display(PlayerJourneyStep.SLOT);
            }
            else
            {
                _SlotInstance.Start(_Mediator, _SlotId, _TownId);
            }
        }

        protected override void OnExit()
        {
            // The clear colour is restored before teardown and before base.OnExit.
            GraphicsManager.GetWindow(0).GetRenderEngine().SetClearColour(new Colour(0, 0, 0, 1));

            _SlotInstance.DeregisterListener(this);

            // Slot input is turned off and the messenger's ExitGame is called while the slot
            // listener is already detached, so late slot events do not reach this state.
            _Mediator.GetService<ISlotInput>().InputEnabled = false;
            _Mediator.GetService<ISlotMessenger>().ExitGame();

            _CreditWheelScene.DeregisterListener(this);

            base.OnExit();

            // Need to make sure mediator has no reference to a slot instance.
            _Mediator.DestroyService<ISlotInstance>();
            // The local reference is dropped as well, and the asset packs are unloaded only after
            // the instance service has been destroyed.
            _SlotInstance = null;
            
            AssetPack.UnloadAssetPack("Slots");
            AssetPack.UnloadAssetPack("XSlots");
            AssetPack.UnloadAssetPack("PlayerJourneyPagesSlot");
            AssetPack.UnloadAssetPack("PlayerJourneyPagesNewCity");
            AssetPack.UnloadAssetPack("PlayerJourneyPagesXPPlus");
            AssetPack.UnloadAssetPack("HighRollerPopup.pack");
            AssetPack.UnloadAssetPack("XHighRollerPopup.pack");
        }

        /// <summary>
        /// Only TOWN is handled; any other destination is ignored and the state keeps running.
        /// </summary>
        public void OnSlotComplete(TravelDestination destination, string id = "")
        {
            switch (destination)
            {
                case TravelDestination.TOWN:
                    _SlotToTownTransition = _Mediator.Create<ISlotToTownTransition>();
                    _SlotToTownTransition.RegisterListener(this);
                    // An empty or null id falls back to the origin town. For example, id "" with
                    // _TownId "A" travels to "A", while id "B" travels to "B".
                    _DestinationTownId = string.IsNullOrEmpty(id) ? _TownId : id;
                    _SlotToTownTransition.Start(_Mediator, _DestinationTownId, _SlotId);
                    break;
            }
        }

        /// <summary>
        /// The retry reuses the same transition, which is still registered, and aims at the origin
        /// town; _DestinationTownId is reset so the completion handler builds the matching town
        /// state.
        /// </summary>
        public void OnSlotToTownTransitionFailed(ISlotToTownTransition transition)
        {
            _DestinationTownId = _TownId;
            _SlotToTownTransition.Start(_Mediator, _TownId, _SlotId);
        }

        public void OnSlotToTownTransitionComplete(ISlotToTownTransition transition)
        {
            _SlotToTownTransition.DeregisterListener(this);
            // The ?? fallback covers the case where no destination was ever set.
            SetNextGameState(new CoreTownState(_Mediator, _DestinationTownId ?? _TownId));
            EndState = true;
        }

        /// <summary>
        /// The step is recorded as complete before the slot starts, so the popup is not shown again
        /// on a later entry to this state.
        /// </summary>
        public void OnPlayerJourneyStepComplete(PlayerJourneyStep step)
        {
            _PlayerJourneyRecord.Complete(step);
            _SlotInstance.Start(_Mediator, _SlotId, _TownId);
        }

        public void OnScreenCovered(ITransition transition)
        {
        }

        public void OnTransitionComplete(ITransition transition)
        {
            // This reacts only when the credit wheel's own transition finishes off screen, and
            // then applies the SlotIdle UI configuration.
            if (_CreditWheelScene == transition && !_CreditWheelScene.OnScreen)
            {
                _Mediator.GetService<IGameUI>().ApplyConfiguration(UIConfigNames.SlotIdle);
            }
        }
    }
}
