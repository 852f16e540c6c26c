/*
 * Runs the heist's opening transition and reports when it has finished. OnEnter takes the
 * transition from HF07Scene1, registers this state as its listener and starts it. The transition
 * calls back twice: first when the screen is covered, then when it is complete. The callback
 * passed to SetIntroCompleteCallback must be set before the transition completes, because
 * OnTransitionComplete invokes it without a null check.
 */
using System;
using Core.Common.Objects.Animations;
using Core.Interfaces.Heist.States;
using Core.Interfaces.Transitions;
using HF07.Scenes;
using HeistCore.States;
using Kraken.Core;
using HF07.Stage1.States;
using Core.Interfaces.Heist;

namespace HF07
{
    public class HF07IntroState : HeistState, IHeistIntroState, ITransitionListener
    {
        public HF07IntroState() : base("HF07IntroState") { }

        private Action _IntroComplete;

        public void SetIntroCompleteCallback(Action introComplete)
        {
            _IntroComplete = introComplete;
        }

        HF07Scene1 _Scene;

        protected override void OnEnter()
        {
            base.OnEnter();

            _Scene = this.GetScene<HF07Scene1>();
            _Intro = _Scene.Transition;

            _Intro.RegisterListener(this);

            _Intro.Start();
        }

        ITransition _Intro;

        public void OnScreenCovered(ITransition transition)
        {
            // Done while the transition covers the screen, so the doors and the Stage 1 UI layout
            // appear behind it rather than popping in.
            _Scene.SmashDoors.Visible = true;

            HeistUI.SetConfiguration("HF07UIConfig-Stage1");
        }

        public void OnTransitionComplete(ITransition transition)
        {
            _IntroComplete();
        }

        protected override void OnExit()
        {
            base.OnExit();

            // Assumes OnEnter ran, since _Intro is only assigned there.
            _Intro.DeregisterListener(this);
        }
    }
}
