/*
 * An abstract state that runs a feature as a nested sequence of substates. On entry it records the
 * feature win in the social round info and builds the scene through CreateScene. It then hands
 * that scene to each queued substate, starts the substack, optionally cancels autoplay and raises
 * FeatureStarted. The state remains incomplete while the substack reports ActiveSystem; on exit it
 * disposes the scene and the substack and raises FeatureEnded.
 */
using Kraken.Core.Events;
using static Kraken.Core.SlotTemplate.Events.DefinedTemplateEvents;
using Kraken.Core.SlotTemplate.Scenes;
using Kraken.Core.Social;

namespace Kraken.Core.SlotTemplate.States.DefaultStates
{
    public abstract class FeatureState : SubState
    {
        /// <summary>
        /// This optional character is passed to the round statistics and carried as the payload of
        /// the FeatureStarted and FeatureEnded events.
        /// </summary>
        protected char? _FeatureWonStatsChar;
        protected bool _DisableAutoplay;

        protected abstract FeatureScene CreateScene();
        protected SubStateStack FeatureSubStateStack { get; }

        protected FeatureState(string featureName, SubStateStack featureStates, bool disableAutoplay, char? statsCharacter = null) : base(featureName ?? "")
        {
            _FeatureWonStatsChar = statsCharacter;
            FeatureSubStateStack = featureStates;
            _DisableAutoplay = disableAutoplay;
        }

        protected override void OnEnter()
        {
            base.OnEnter();
            SocialManager.CurrentGameRoundInformation?.AddFeatureWon(_FeatureWonStatsChar);
            FeatureScene = CreateScene();
            // The scene is assigned to every queued substate before the stack starts, so each
            // substate has it by the time it is entered.
            if (FeatureSubStateStack?.ActiveStates != null)
            {
                foreach (var state in FeatureSubStateStack.ActiveStates)
                {
                    ((SubState)state).FeatureScene = FeatureScene;
                }            
            }
            StartFirstSubSystem();

            if(_DisableAutoplay)
            {
                NativeGame.ButtonPanel?.CancelAutoplays();
            }
            EventsService.TriggerEvent(SlotEvents.FeatureStarted,_FeatureWonStatsChar);
        }

        protected virtual void StartFirstSubSystem()
        {
            // A null argument makes the stack pull its first queued substate and start it through
            // GameStateService.
            FeatureSubStateStack.Start(null);
        }

        /// <summary>
        /// Completion depends only on the substack having finished, not on EndState.
        /// </summary>
        public sealed override bool IsComplete()
        {
            return !FeatureSubStateStack.ActiveSystem;
        }

        protected override void OnExit()
        {
            base.OnExit();
            // The scene is disposed only if it was not already disposed elsewhere.
            if (FeatureScene != null && !FeatureScene.IsDisposed()) FeatureScene.Dispose();
            FeatureSubStateStack?.Dispose();
            FeatureScene = null;
            EventsService.TriggerEvent(SlotEvents.FeatureEnded, _FeatureWonStatsChar);
        }
    }
}
