/*
 * Tutorial step that shows the grab-clothes text and animates a pointing hand at the cash meter.
 * It then ends itself after the text-change time plus the wait time. The end timer belongs to a
 * named callback group, and OnExit stops the hand and cancels that group, so an end timer still
 * waiting cannot fire after the state has been left.
 */
using Core.Common.Helper;
using Core.Common.Objects.Tutorials;
using HeistCore.Interfaces.Tutorial.PointHand;
using HF10.Scenes;
using HeistCore.States;
using Kraken.Core.Events;

namespace HF10.Stage1.Tutorials
{
    public class TS10CashMeter
        : TutorialState
    {
        /// <summary>
        /// Group name used both to register the end timer and to cancel it on exit.
        /// </summary>
        private const string CALLBACKS = "Clothes_Collect_Callbacks";

        private HF10TutorialScene _TutorialScene;
        private HF10TutorialData _Data;
        private NinePatchTextBox _TxtBox;
        private IPointHand _CashPointHand;

        public TS10CashMeter()
            : base ("TS10CashMeter")
        {
        }

        protected override void OnEnter()
        {
            base.OnEnter();

            _TutorialScene = GetScene<HF10TutorialScene>();
            
            _Data = _TutorialScene.Get<HF10TutorialData>("HF10TutorialData");
            _TxtBox = _TutorialScene.Get<NinePatchTextBox>("HF10Text");
            _CashPointHand = _TutorialScene.Get<IPointHand>("HF10PointHand-Cash");

            _TxtBox.ChangeText(_Data.GrabClothesText, _Data.TextChangeTime);
                        
            _CashPointHand.Visible = true;
            _CashPointHand.Start();

            // The delay covers the text change and then the reading time, so the step ends the
            // wait time after the new text has finished appearing.
            new TimedCallback(_Data.TextChangeTime + _Data.WaitTextTime, () =>
            {
                _CashPointHand.Stop();
                EndState = true;
            }, CALLBACKS);
        }

        protected override void OnExit()
        {
            base.OnExit();

            // The hand is stopped again here in case the state is left before the timer fires.
            _CashPointHand.Stop();

            TimedCallbackManager.CancelGroup(CALLBACKS);
        }
    }
}
