/*
 * Runs the heist's opening sequence. Entering the state opens the stage 1 shutter, and the
 * shutter's completion starts the scene transition. While the transition covers the screen, the
 * shutter is hidden and the cash meter is filled. When the transition ends, control goes back
 * through the intro callback. The shutter and transition are captured on entry and shared by every
 * later step.
 */
namespace HF11
{
    using System;
    using Core.Common.Helper;
    using Core.Interfaces.Heist.States;
    using Core.Interfaces.Transitions;
    using HF11.Stage1.Interfaces;
    using HF11.Scenes;
    using HeistCore.States;

    public class HF11IntroState : HeistState, IHeistIntroState, IF1ShutterListener, ITransitionListener
    {
        private Action _IntroComplete;
        private IF1Shutter _Shutter;
        private ITransition _Transition;

        public HF11IntroState(): base("HF11IntroState") { }

        /// <summary>
        /// Must be called before the transition finishes, because OnTransitionComplete invokes the
        /// delegate without checking it for null.
        /// </summary>
        public void SetIntroCompleteCallback(Action introComplete)
        {
            this._IntroComplete = introComplete;
        }

        protected override void OnEnter()
        {
            base.OnEnter();
            this._Shutter = this.GetScene<HF11Scene1>().Get<IF1Shutter>();
            // Registration comes before Open, so a completion raised during Open still reaches
            // this state.
            this._Shutter.RegisterListener(this);
            this._Shutter.Open();

            this._Transition = this.GetScene<HF11TransitionScene>().Get<ITransition>();
            this._Transition.RegisterListener(this);

        }
        protected override void OnExit()
        {
            base.OnExit();
            // Both listeners are removed so the shutter and transition stop calling into this
            // state after it ends.
            this._Transition.DeregisterListener(this);
            this._Shutter.DeregisterListener(this);
        }

        #region Shutter Listener

        public void OnCompleted(IF1Shutter shutter)
        {

            this._Transition.Visible = true;
            this._Transition.Start();
        }

        #endregion

        #region Transition Listener

        public void OnScreenCovered(ITransition transition)
        {
            // The shutter is hidden only while the transition covers the screen, so the swap is
            // not seen.
            this._Shutter.Visible = false;

            var model = this.GetModel<HF11Model>();

            // MaxWin is passed as both the current and the maximum value, which shows a full
            // meter.
            this.GetUIComponent<Core.Interfaces.Heist.UI.Gold.IHFUICashMeter>().SetCash(model.MaxWin, model.MaxWin);
        }

        public void OnTransitionComplete(ITransition transition)
        {
            // The callback runs before EndState is set.
            this._IntroComplete();
            this.EndState = true;
        }

        #endregion
    }

}
