using System;
using Core.Interfaces.Heist.States;
using HeistCore.States;

namespace HF08
{
    /// <summary>
    /// Intro state that signals the intro as complete and ends straight away
    /// </summary>
    public class HF08IntroState : HeistState, IHeistIntroState
    {
        private Action _IntroComplete;

        /// <summary>
        /// Constructor
        /// </summary>
        public HF08IntroState() : base("HF08IntroState")
        {
        }

        /// <summary>
        /// Sets the intro complete callback
        /// </summary>
        /// <param name="introComplete">Intro complete callback</param>
        public void SetIntroCompleteCallback(Action introComplete)
        {
            _IntroComplete = introComplete;
        }

        /// <summary>
        /// Called when the state begins
        /// </summary>
        protected override void OnEnter()
        {
            base.OnEnter();

            // Throws if SetIntroCompleteCallback was not called before the state is entered,
            // because the callback is invoked without a null check.
            _IntroComplete();
            // Ends on entry, after the callback.
            EndState = true;
        }
    }
}
