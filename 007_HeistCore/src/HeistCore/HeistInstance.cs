/*
 * Runs one heist from start to finish as a chain of callbacks. Start finds the registered scenario
 * type for the heist ID, creates and loads it, and can show a confirm state first. Confirming asks
 * the server to play the heist, and the response feeds the scenario before the intro,
 * tutorial-confirm and stage states run in turn. Each stage runs in the one stage play state,
 * whose completion callback marks the stage done and re-enters PlayHeistStage until no current
 * stage remains; then the win is posted and the end state shown. LoadScenarios must run before
 * Start, because the scenario registry is static and shared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Common.Attributes.Heist;
using Core.Data.GameEvents;
using Core.Data.Heists;
using Core.Data.Server.Responses;
using Core.Data.Server.Town;
using Core.Interfaces;
using Core.Interfaces.Core.GameEvents;
using Core.Interfaces.Heist;
using Core.Interfaces.Heist.States;
using Core.Interfaces.Heist.UI;
using Core.Interfaces.Server;
using Core.Mediator;
using Kraken.Core.GameLogic;
using Kraken.Core.GameLogic.States;
using Kraken.Core.SlotTemplate.States;
using Kraken.Core.SlotTemplate.States.DefaultStates;
using Core.Common.Objects.Animations.Popups;


namespace HeistCore
{
    public sealed class HeistInstance : Kraken.Core.Object, IHeistInstance
    {
        /// <summary>
        /// Notified when play starts and when the heist completes; both loops walk it in reverse,
        /// so a listener that deregisters itself inside its callback does not cause another to be
        /// skipped.
        /// </summary>
        private readonly List<IHeistInstanceNotification> _Listeners = new List<IHeistInstanceNotification>();

        public HeistInstance()
        {
        }
        
        /// <summary>
        /// Shared by every instance, filled by LoadScenarios and read by Start. Entries are only
        /// appended, so if an ID is loaded twice, Start uses the first match.
        /// </summary>
        private static readonly List<HeistScenarioData> _RegisteredScenarios = new List<HeistScenarioData>();
        /// <summary>
        /// Flattens the heists of every town in the lobby into the static registry; an ID must be
        /// loaded here before Start is called with it.
        /// </summary>
        public static void LoadScenarios(LobbyScenarioData lobby)
        {
            foreach (TownScenarioData town in lobby.Towns)
            {
                foreach (HeistScenarioData heistScenario in town.Heists)
                {
                    _RegisteredScenarios.Add(heistScenario);
                }
            }
        }

        #region FLOW

        private TownHeistData HeistData { get; set; }
        private IHeistScenario<IHeistModel> Scenario { get; set; }

        /// <summary>
        /// Set from the play response and sent back with the completion post; it stays null if the
        /// play request did not succeed.
        /// </summary>
        private string SkillVoucherID { get; set; }

        #region INITIALISATION & START
    
        [MediatedService]
        public IMediator Mediator { get; set; }
        [MediatedService]
        public IPlayerEventService PlayerEventService { get; set; }

        /// <summary>
        /// With showConfirmState false, the confirm step is skipped and the play request goes out
        /// at once.
        /// </summary>
        public void Start(TownHeistData heistData, bool showConfirmState)
        {
            HeistData = heistData;
            // A heist ID that LoadScenarios never registered ends here with a
            // NotSupportedException.
            HeistScenarioData scenario = _RegisteredScenarios.FirstOrDefault(s => s.HeistID == HeistData.ID);

            if (scenario == null)
            {
                throw new NotSupportedException("HeistScenario with ID: "+heistData.ID+" has not been loaded");
            }

            Type scenarioTYPE = scenario.ScenarioType;
            
            // The scenario type needs a public parameterless constructor and must implement
            // IHeistScenario<IHeistModel>, or this line throws. The mediator is set before Load so
            // the scenario can use services while loading.
            Scenario = (IHeistScenario<IHeistModel>) Activator.CreateInstance(scenarioTYPE);
            Scenario.SetMediator(Mediator);
            Scenario.Load(HeistData);

            if (showConfirmState)
            {
                _ConfirmState = Scenario.GetHeistConfirmState();

                // A scenario with no confirm state is treated as confirmed.
                if (_ConfirmState == null)
                {
                    OnConfirmStart(true);
                    return;
                }

                _ConfirmState.SetScenario(Scenario);
                _ConfirmState.SetHeistUI(Mediator.GetService<IHeistUI>());
                _ConfirmState.SetConfirmCompleteCallback(OnConfirmStart);
                GameStateService.StartState((GameState)_ConfirmState);
            }
            else
            {
                OnConfirmStart(true);
            }
        }

        private IHeistConfirmState _ConfirmState;

        /// <summary>
        /// With false (declined), listeners get the completion notice at once and no server call is
        /// made. HEIST_UNLOCK_CONFIRM fires with the heist ID in either case.
        /// </summary>
        private void OnConfirmStart(bool confirmedStart)
        {
            _ConfirmState = null;
            
            if (confirmedStart)
            {
                // The play state is fetched here but configured per stage in PlayHeistStage. The
                // flag makes OnHeistPlayed accept only a response that arrives while it is set.
                _StagePlayState = Scenario.GetHeistPlayState();
                _AwaitingPlayStateData = true;
                
                Scenario.AwaitingServerData();
                
                Mediator.GetService<IServer>().Heist.PlayHeist(HeistData.ID, OnHeistPlayed);
            }
            else
            {
                OnHeistComplete();
            }

            Mediator.GetService<IPlayerEventService>().TriggerEvent(PlayerEvent.Type.HEIST_UNLOCK_CONFIRM, HeistData.ID);
        }

        #endregion

        #region TUTORIAL

        /// <summary>
        /// On success while still awaiting, this stores the voucher, hands the play data to the
        /// scenario, notifies listeners and starts the intro. Otherwise it goes straight to the
        /// completion notice. KEYS_SPENT fires with the heist cost in both branches.
        /// </summary>
        private void OnHeistPlayed(PlayHeistResponse response)
        {
            if (response.Success && _AwaitingPlayStateData)
            {
                SkillVoucherID = response.SkillWinVoucherID;
                
                // Cleared before the scenario sees the data, so any later response takes the
                // completion branch.
                _AwaitingPlayStateData = false;
                
                Scenario.ServerReceived(response.PlayData);
                
                // NOTIFY LISTENERS
                for (int i = _Listeners.Count-1; i >= 0; --i)
                {
                    _Listeners[i].HeistStarted(Scenario);
                }

                // INTRO
                var introState = Scenario.GetHeistIntroState();
                
                if (introState != null)
                {
                    introState.SetScenario(Scenario);
                    introState.SetHeistUI(Mediator.GetService<IHeistUI>());
                    introState.SetIntroCompleteCallback(IntroCompleted);
                    GameStateService.StartState((GameState)introState);
                }
                else
                {
                    IntroCompleted();
                }
            }
            else
            {
                OnHeistComplete();
            }
            
            Mediator.GetService<IPlayerEventService>().TriggerEvent(PlayerEvent.Type.KEYS_SPENT, HeistData.Cost);
        }

        private void IntroCompleted()
        {
            // A scenario without a tutorial confirm state behaves as if the tutorial was declined.
            var confirmState = Scenario.GetTutorialConfirmState();

            if (confirmState != null)
            {
                confirmState.SetScenario(Scenario);
                confirmState.SetHeistUI(Mediator.GetService<IHeistUI>());
                confirmState.SetConfirmCallback(ConfirmTutorials);
                GameStateService.StartState((GameState)confirmState);
            }
            else
            {
                ConfirmTutorials(false);
            }
        }

        /// <summary>
        /// Builds the extra states that run ahead of the first stage. The confirm-real-play state
        /// is added only when a tutorial state exists. Later stages get no extras, because the
        /// completion callback calls PlayHeistStage with no list.
        /// </summary>
        private void ConfirmTutorials(bool confirm)
        {
            List<IHeistState> additionalStates = new List<IHeistState>();

            // CHOOSE IF YOU WANT TO PLAY WITH THE TUTORIAL OR NOT
            if (confirm)
            {
                var tutorial = Scenario.GetPlayTutorialState();

                if (tutorial != null)
                {
                    tutorial.SetScenario(Scenario);
                    tutorial.SetHeistUI(Mediator.GetService<IHeistUI>());
                    additionalStates.Add(tutorial);

                    var confirmPlayWithTutorial = Scenario.GetConfirmRealPlayAfterTutorialState();
                    if (confirmPlayWithTutorial != null)
                    {
                        confirmPlayWithTutorial.SetScenario(Scenario);
                        confirmPlayWithTutorial.SetHeistUI(Mediator.GetService<IHeistUI>());
                        additionalStates.Add(confirmPlayWithTutorial);
                    }
                }
            }

            PlayHeistStage(additionalStates);
            Mediator.GetService<IPlayerEventService>().TriggerEvent(PlayerEvent.Type.HEIST_TUTORIAL_CONFIRM, Scenario.HeistData.ID);
        }

        #endregion
        
        #region STAGES
        
        /// <summary>
        /// Example: a tutorial, its confirm state, and a stage with 3 states give a stack of 5 in
        /// that order. When the scenario has no current stage, the heist ends.
        /// </summary>
        private void PlayHeistStage(List<IHeistState> states=null)
        {
            var heistStage = Scenario.GetCurrentStage();

            if (heistStage != null)
            {
                if (states == null)
                {
                    states = new List<IHeistState>();
                }
                
                var stateStack = new StateStack();
                states.AddRange(heistStage.States);

                foreach (var state in states)
                {
                    state.SetScenario(Scenario);
                    state.SetHeistUI(Mediator.GetService<IHeistUI>());
                }
                
                // Only states deriving from BaseState reach the stack; any other IHeistState is
                // configured above but never run.
                stateStack.SetStateList(states.OfType<BaseState>().ToList());

                // Replaced on each stage. It captures heistStage so StageCompleted gets the stage
                // that just finished; GetCurrentStage must then return the next stage or null, or
                // the same stage plays again.
                _StagePlayState.SetHeistCompletedCallback(()=>
                                                          {
                                                              Scenario.StageCompleted(heistStage);
                                                              PlayHeistStage();
                                                          });
                _StagePlayState.SetScenario(Scenario);
                _StagePlayState.SetHeistUI(Mediator.GetService<IHeistUI>());
                _StagePlayState.SetHeistStateStack(stateStack);
                
                GameStateService.StartState((GameState)_StagePlayState);
            }
            else
            {
                EndHeist();
            }
        }
        
        #endregion
        
        #region END

        private void EndHeist()
        {
            // Posts the model's current win with the voucher; the end state waits for the server's
            // reply.
            Mediator.GetService<IServer>().Heist.PostHeistComplete(Scenario.Model.CurrentWin, SkillVoucherID, OnHeistCompleteConfirmed);
        }

        /// <summary>
        /// The response is not inspected; the end state, or the completion notice, follows either
        /// way.
        /// </summary>
        private void OnHeistCompleteConfirmed(HeistCompleteResponse response)
        {
            var endState = Scenario.GetHeistEndState();

            if (endState != null)
            {
                endState.SetScenario(Scenario);
                endState.SetHeistUI(Mediator.GetService<IHeistUI>());
                endState.SetEndHeistCallback(OnHeistComplete);
                GameStateService.StartState((GameState)endState);
            }
            else
            {
                OnHeistComplete();
            }
        }

        /// <summary>
        /// Does nothing once disposed. It only notifies listeners with the heist data; tearing down
        /// is left to Dispose.
        /// </summary>
        public void OnHeistComplete()
        {
            if (_Disposed)
            {
                return;
            }
            
            for (int i = _Listeners.Count-1; i >= 0; --i)
            {
                _Listeners[i].OnHeistComplete(HeistData);
            }
        }
        
        /// <summary>
        /// Guarded by _Disposed so repeated calls are harmless. It destroys the heist UI, drops the
        /// stage play state, disposes the scenario and clears all popups.
        /// </summary>
        public override void Dispose()
        {
            if (_Disposed)
            {
                return;
            }

            _Disposed = true;

            
            Mediator.GetService<IHeistUI>()
                    .Destroy();
            
            _StagePlayState = null;
            Scenario?.Dispose();
            Scenario = null;

            PopupController.Instance.RemoveAll();
        }

        #endregion

        #endregion

        #region LISTENERS

        /// <summary>
        /// Registering the same listener twice has no effect, and deregistering an unknown one is a
        /// no-op.
        /// </summary>
        public void RegisterListener(IHeistInstanceNotification listener)
        {
            if (_Listeners.Contains(listener))
            {
                return;
            }

            _Listeners.Add(listener);
        }

        public void DeregisterListener(IHeistInstanceNotification listener)
        {
            if (!_Listeners.Contains(listener))
            {
                return;
            }
            
            _Listeners.Remove(listener);
        }

        #endregion
        
        #region CALCULATING TIME

        private IHeistStagePlayState _StagePlayState;
        /// <summary>
        /// True from the play request until the first accepted response.
        /// </summary>
        private bool _AwaitingPlayStateData;
        

        #endregion
    }
}
