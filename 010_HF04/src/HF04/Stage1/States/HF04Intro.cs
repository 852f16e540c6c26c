using System;
using HeistCore.States;
using HF04.Scenes;
using Core.Interfaces.Heist.States;

namespace HF04.Stage1.States
{
    /// <summary>
    /// Responsible for handling everything during the Heist Intro state.
    /// </summary>
    public class HF04Intro : HeistState, IHeistIntroState
    {
        private Action _IntroComplete;

        /// <summary>
        /// Initializes a new instance of the <see cref="HF04Intro"/> class.
        /// </summary>
        public HF04Intro() : base("HF04Intro")
        { 
        }

        /// <summary>
        /// Sets the intro complete callback.
        /// </summary>
        /// <param name="introComplete">The intro complete.</param>
        public void SetIntroCompleteCallback(System.Action introComplete)
        {
            // OnEnter reads this field, so the callback must be set before the state is entered.
            _IntroComplete = introComplete;
        }

        protected override void OnEnter()
        {
            base.OnEnter();

            var scene = GetScene<HF04Scene>();
            // The callback is assigned before Open so it is in place when the doors finish
            // opening.
            scene.Doors.OnOpen = _IntroComplete;
            scene.Doors.Open();
        }

        public override void Dispose()
        {
            base.Dispose();
        }
    }
}
