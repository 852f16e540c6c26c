/*
 * Moves the player from stage 2 to stage 3 behind a covering transition. It ends at once when the
 * model reports stage 2 as failed. Otherwise it swaps scenes and switches the UI to the stage 3
 * layout while the screen is covered, then ends when the transition finishes.
 */
using System;
using HF09.Scenes;
using Core.Common.Helper;
using Core.Interfaces.Heist.UI.Attempts;
using Core.Interfaces.Heist.UI.ProgressBar;
using HeistCore.States;
using Core.Interfaces.Transitions;

namespace HF09.Stage2
{
    public class Stage2TransitionOut : TutorialState, ITransitionListener
    {
        /// <summary>
        /// True on the play path, where the stage 3 attempts bar is reset. False on the tutorial
        /// path, where it is left alone.
        /// </summary>
        private readonly bool _UpdateAttempts;
        private bool _StageFailed;

        private HF09TransitionScene _TransScene;
        private HF09Scene2 _Scene2;
        private HF09Scene3 _Scene3;
        private ITransition _Transition;

        public Stage2TransitionOut(bool updateAttempts) : base("HF09Stage2TransOut")
        {
            _UpdateAttempts = updateAttempts;
        }

        protected override void OnEnter()
        {
            base.OnEnter();
            // Read on entry and kept, so OnExit skips the same cleanup that OnEnter skipped.
            _StageFailed = GetModel<HF09Model>().IsStage2Failed;

            if (_StageFailed)
            {
                EndState = true;
                return;
            }
            _TransScene = GetScene<HF09TransitionScene>();
            _Scene2 = GetScene<HF09Scene2>();
            _Scene3 = GetScene<HF09Scene3>();
            _Transition = _TransScene.Get<ITransition>();
            _Transition.Visible = true;
            // The listener is registered before Start, so OnScreenCovered and OnTransitionComplete
            // can reach this state.
            _Transition.RegisterListener(this);
            _Transition.Start();
        }

        protected override void OnExit()
        {
            base.OnExit();

            if (_StageFailed)
            {
                return;
            }
            _Transition.DeregisterListener(this);
            _Scene2.Visible = false;
            _TransScene.Visible = false;
            _Scene3.Visible = true;
        }

        /// <summary>
        /// Runs while the transition hides the screen, so the scene swap and UI reset are not seen.
        /// The progress bar goes back to zero with no animation time.
        /// </summary>
        public void OnScreenCovered(ITransition transition)
        {
            _Scene2.Visible = false;
            _Scene3.Visible = true;

            HeistUI.SetConfiguration("HF09UIConfig-Stage3");
            HeistUI.Get<IHFUIProgressBar>().SetProgress(0, TimeSpan.Zero);

            if (!_UpdateAttempts)
            {
                return;
            }

            var m = GetModel<HF09Model>();
            // Passing Stage3MaxAttempts as both values shows a full bar, for example 3 of 3.
            GetUIComponent<IHFUIAttemptsBar>().SetAttempts(m.Stage3MaxAttempts, m.Stage3MaxAttempts);
        }

        public void OnTransitionComplete(ITransition transition)
        {
            EndState = true;
        }
    }
}
