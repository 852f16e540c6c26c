/*
 * Plays the HF01 intro on entry; when the scene's intro finishes, the state is marked ended and
 * the callback stored by SetIntroCompleteCallback runs.
 */
using HF01.Scenes;
using System;
using HeistCore.States;
using Core.Interfaces.Heist.States;

namespace HF01
{
    public class HF01IntroState : HeistState, IHeistIntroState
    {
        private Action _IntroComplete;

        public HF01IntroState() : base("HF01IntroState") { }

        public void SetIntroCompleteCallback(Action introComplete)
        {
            _IntroComplete = introComplete;
        }

        protected override void OnEnter()
        {
            base.OnEnter();

            GetScene<HF01Scene>().Intro(() =>
            {
                EndState = true;
                // Requires SetIntroCompleteCallback before entry.
                _IntroComplete();
            });
        }
    }
}
