/*
 * Plays each scenario stage's tutorial states in order, building one new StateStack per stage, and
 * ends once the stage index passes the last stage. Update moves to the next stage when the current
 * stack stops being active. A skip, from the skip button or Left Shift plus F3, completes the
 * current stack's skippable states, moves on at once and raises a tutorial-skip player event. The
 * skip button listener is registered on entry and removed on exit, where the current stack is also
 * disposed.
 */
using System;
using System.Linq;
using Core;
using Core.Common.Attributes.Heist;
using Core.Common.Helper;
using Core.Data.GameEvents;
using Core.Interfaces.Core.GameEvents;
using Core.Interfaces.Heist.States;
using Core.Interfaces.Heist.UI.Skip;
using Kraken.Core.Events;
using Kraken.Core.Input;
using Kraken.Core.SlotTemplate.States;
using Kraken.Core.SlotTemplate.States.DefaultStates;

namespace HeistCore.States.Heist
{
    /// <inheritdoc cref="IHFUISkipListener" />
    public sealed class HSPlayStageTutorials : TutorialState, IHFUISkipListener
    {
        private StateStack TutorialStack { get; set; }

        private int _StageIndex;
        private IHFUISkip _SkipButton;

        /// <inheritdoc />
        public HSPlayStageTutorials( string heistID ) : base( heistID + "-Tutorial" )
        {
        }

        /// <inheritdoc />
        protected override void OnEnter()
        {
            base.OnEnter();
            _SkipButton = HeistUI.Get<IHFUISkip>();
            _SkipButton.RegisterListener( this );
            _StageIndex = 0;
            PlayTutorialStage();
        }

        /// <inheritdoc />
        public override void Update( TimeSpan timeSinceUpdate )
        {
            if ( Keyboard.IsKeyDown( Keyboard.Key.SHIFT_LEFT ) && Keyboard.IsKeyPressed( Keyboard.Key.F3 ) )
                // ReSharper disable once ObjectCreationAsStatement
                new TimedCallback( TimeSpan.Zero, SkipStage );

            base.Update( timeSinceUpdate );

            if ( EndState ) return;

            // A null stack counts as active, so nothing advances after the last stage; by then
            // EndState is already set and the check above returns first.
            if ( TutorialStack?.ActiveSystem ?? true ) return;

            _StageIndex++;
            PlayTutorialStage();
        }

        private void PlayTutorialStage()
        {
            if ( _StageIndex < Scenario.Stages.Count )
            {
                TutorialStack = new StateStack();

                // Only BaseState entries are run, and those that are also IHeistState get the
                // scenario and heist UI before the stack starts.
                var states = Scenario.Stages[_StageIndex].TutorialStates.OfType<BaseState>().ToList();

                foreach ( var hState in states.OfType<IHeistState>() )
                {
                    hState.SetScenario( Scenario );
                    hState.SetHeistUI( HeistUI );
                }

                TutorialStack.SetStateList( states );
                TutorialStack.Start(null);
            }
            else
            {
                TutorialStack = null;
                EndState = true;
            }
        }

        private void SkipStage()
        {
            // States whose type carries UnSkippableAttribute are left for CompleteStack to handle
            // as not skippable.
            bool CanSkip( BaseState state ) => !state.GetType().CustomAttributes.Any( s => s.AttributeType == typeof ( UnSkippableAttribute ) );
            // When CompleteStack returns false, the stage is not advanced and no event fires.
            if ( !TutorialStack.CompleteStack( CanSkip ) ) return;
            _StageIndex++;
            PlayTutorialStage();
            // _StageIndex has already moved on, so subtracting one reports the skipped stage; for
            // example, skipping stage 2 plays stage 3 and reports 2.
            GlobalCore.Mediator.GetService<IPlayerEventService>().TriggerEvent( PlayerEvent.Type.HEIST_TUTORIAL_SKIP, _StageIndex - 1 );
        }

        /// <inheritdoc />
        protected override void OnExit()
        {
            base.OnExit();
            TutorialStack?.Dispose();
            TutorialStack = null;
            _SkipButton.DeregisterListener( this );
        }

        /// <inheritdoc />
        public void Skipped() => SkipStage();
    }
}
