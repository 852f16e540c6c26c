/*
 * Runs the doors in the first scene when the state is entered, then marks the state ended and
 * fires the registered completion callback.
 */
using Core.Common.Helper;
using Core.Interfaces.Heist.States;
using HeistCore.States;
using HF12.Scenes;
using HF12.Stage1.Objects;
using System;

namespace HF12
{
    public class HF12IntroState : HeistState, IHeistIntroState
    {
        Action _IntroComplete;

        public HF12IntroState()
            : base(nameof(HF12IntroState))
        {

        }

        public void SetIntroCompleteCallback(Action introComplete)
        {
            _IntroComplete = introComplete;
        }

        protected override void OnEnter()
        {
            base.OnEnter();

            GetScene<HF12Scene1>().Get<HF12Doors>().Start(() =>
            {
                EndState = true;
                // Invoked without a null check, so SetIntroCompleteCallback must run first.
                _IntroComplete();
            });
        }
    }
}
