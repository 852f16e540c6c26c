/*
 * Opens the stage 2 tutorial. It switches to the tutorial UI layout, hides scene 1, sets the
 * helicopter vibrating and points a hand at the power bar. Three texts then follow in a timed
 * chain: power meter, power to top, then detach statue. Each step waits the text change time plus
 * the wait time before the next method runs, and the last step ends the state. Leaving the state
 * early cancels the chain through the shared callback group.
 */
using System;
using Core.Common.Helper;
using Core.Common.Objects.Tutorials;
using HeistCore.Interfaces.Tutorial.PointHand;
using HeistCore.States;
using HF09.Scenes;
using HF09.Stage2.Interfaces;
using Kraken.Core.Events;
using OpenTK;

namespace HF09.Stage2.Tutorials
{

    public class TS09Stage2PowerMeter : TutorialState
    {
        private string _Callbacks;
        HF09Scene1 _Scene1;
        private HF09Scene2 _Scene2;
        private IStage2Helicopter _Helicopter;
        private HF09TutorialScene _TutorialScene;
        private HF09TutorialData2 _TData2;
        private NinePatchTextBox _Text;
        private IPointHand _PowerBarPointHand;

        public TS09Stage2PowerMeter() : base("TS09PullStatue")
        {
        }

        protected override void OnEnter()
        {
            base.OnEnter();
            HeistUI.SetConfiguration("HF09UIConfig-TutorialStage2");

            // This group name joins with an underscore, while the other tutorial states use a
            // hyphen.
            _Callbacks = StateName + "_Callbacks";
            _Scene1 = GetScene<HF09Scene1>();
            _Scene1.Visible = false;
            _Scene2 = GetScene<HF09Scene2>();
            _Helicopter = _Scene2.Get<IStage2Helicopter>();
            _Helicopter.SetVibrating(true);

            _TutorialScene = GetScene<HF09TutorialScene>();
            _TData2 = _TutorialScene.Get<HF09TutorialData2>();
            _PowerBarPointHand = _TutorialScene.Get<IPointHand>("HF09Stage2PowerBarPointHand");
            _Text = _TutorialScene.Get<NinePatchTextBox>("HF09Stage2Text");
            _PowerBarPointHand.Visible = true;
            _PowerBarPointHand.Start();
            _Text.Visible = true;

            //NOW START TUTORIAL SCRIPT!!
            _Text.ChangeText(_TData2.PowerMeterText, _TData2.TextChangeTime);
            // Example: with TextChangeTime 0.5s and WaitTextTime 2s, each step takes 2.5s.
            // PowerToTop runs at 2.5s, ToDetatchStatue at 5.0s and the state ends at 7.5s.
            new TimedCallback(_TData2.TextChangeTime + _TData2.WaitTextTime, PowerToTop, _Callbacks);
        }

        protected override void OnExit()
        {
            base.OnExit();
            _Text.ChangeSize(Vector2.Zero, TimeSpan.Zero);
            // Stops whichever step of the chain is still pending, so no later text change runs
            // after exit.
            TimedCallbackManager.CancelGroup(_Callbacks);
            _PowerBarPointHand.Visible = false;
            _PowerBarPointHand.Stop();
        }

        void PowerToTop()
        {
            _Text.Visible = true;
            _Text.ChangeText(_TData2.PowerMeterToTopText, _TData2.TextChangeTime);
            new TimedCallback(_TData2.TextChangeTime + _TData2.WaitTextTime, ToDetatchStatue, _Callbacks);

        }

        void ToDetatchStatue()
        {
            _Text.Visible = true;
            _Text.ChangeText(_TData2.ToDetatchStatueText, _TData2.TextChangeTime);
            new TimedCallback(_TData2.TextChangeTime + _TData2.WaitTextTime, EnableTutorialPlay, _Callbacks);
        }

        /// <summary>
        /// Ending the state hands control to the next tutorial step.
        /// </summary>
        void EnableTutorialPlay()
        {
            EndState = true;
        }
    }
}
