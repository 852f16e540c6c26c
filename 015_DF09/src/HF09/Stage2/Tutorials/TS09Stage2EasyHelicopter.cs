/*
 * Runs the last helicopter tutorial step. It caps the helicopter at the model's tutorial tap count
 * and hands it the statue. The helicopter is sent off screen with input disabled. When the
 * helicopter reports it has flown off, the state shows the "Easy" text, waits, shrinks the text
 * away and then ends. All timers share one group named after the state.
 */
using System;
using Core.Common.Helper;
using Core.Common.Objects.Tutorials;
using Core.Interfaces.Core;
using HeistCore.States;
using HF09.Scenes;
using HF09.Stage2.Interfaces;
using Kraken.Core.Events;
using Kraken.Core.GameLogic;
using Kraken.Core.Layout;
using OpenTK;

namespace HF09.Stage2.Tutorials
{
    public class TS09Stage2EasyHelicopter : TutorialState, IStage2HelicopterListener
    {
        private string _Callbacks;
        private HF09Model _Model;
        private HF09Scene2 _Scene2;
        private HF09TutorialScene _TutorialScene;
        private IStage2Helicopter _Helicopter;
        private NinePatchTextBox _Text;
        private HF09TutorialData2 _TutorialData2;

        public TS09Stage2EasyHelicopter() : base("TS09Stage2EasyHelicopter")
        { }

        protected override void OnEnter()
        {
            base.OnEnter();
            _Callbacks = StateName + "-Callbacks";
            _TutorialScene = GetScene<HF09TutorialScene>();
            _Text = _TutorialScene.Get<NinePatchTextBox>();
            _TutorialData2 = _TutorialScene.Get<HF09TutorialData2>();
            _Model = GetModel<HF09Model>();
            _Scene2 = GetScene<HF09Scene2>();
            _Helicopter = _Scene2.Get<IStage2Helicopter>();
            // MaxStage takes the tutorial tap count from the model.
            _Helicopter.MaxStage = _Model.Stage2TutorialTaps;
            _Helicopter.GrabStatue(_Scene2.Get<IStage2Statue>());
            // Input is off, so taps cannot interfere while the helicopter flies off.
            _Helicopter.SetEnabled(false);
            _Helicopter.SetVibrating(true);
            _Helicopter.RegisterListener(this);
            _Helicopter.FlyOffScreen();
        }

        protected override void OnExit()
        {
            base.OnExit();
            _Helicopter.DeregisterListener(this);
            _Helicopter.Visible = false;
            _Helicopter.SetEnabled(false);
            _Helicopter.SetVibrating(false);
        }

        /// <summary>
        /// Required by the listener interface. This step does nothing on a tap.
        /// </summary>
        public void OnTapped(IStage2Helicopter helicopter)
        {

        }

        public void OnComplete(IStage2Helicopter helicopter)
        { }

        /// <summary>
        /// Timing example: with TextChangeTime 0.5s and WaitTextTime 2s, the shrink starts 2.5s
        /// after fly-off and the state ends at 3.0s. The second timer only starts inside the first,
        /// so the two steps always run in order.
        /// </summary>
        public void OnFlownOffScreen(IStage2Helicopter helicopter)
        {
            TimeSpan waitTime = _TutorialData2.TextChangeTime + _TutorialData2.WaitTextTime;
            _Text.ChangeText(_TutorialData2.EasyText, _TutorialData2.TextChangeTime);
            new TimedCallback(waitTime, () =>
            {
                _Text.ChangeSize(Vector2.Zero, _TutorialData2.TextChangeTime);
                new TimedCallback(_TutorialData2.TextChangeTime, () =>
                {
                    EndState = true;
                }, _Callbacks);
            }, _Callbacks);
        }
    }
}
