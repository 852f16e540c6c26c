/*
 * Tutorial step, placed first in HF10Stage1's tutorial list. It switches the UI to the tutorial
 * layout, shows the wait-until-the-shopkeeper-leaves text and starts a hand pointing at the
 * shopkeeper. After the text-change time plus the wait time the hand stops, and after
 * PointHandDuration more the state ends. Both timers belong to one group, so the single cancel in
 * OnExit clears whichever one is still pending.
 */
using Core.Common.Helper;
using Core.Common.Objects.Tutorials;
using HeistCore.Interfaces.Tutorial.PointHand;
using HF10.Scenes;
using HeistCore.States;
using Kraken.Core.Events;

namespace HF10.Stage1.Tutorials
{
    public class TS10WaitTilLeaves
        : TutorialState
    {
        /// <summary>
        /// A single group holds both the outer timer and the one nested inside it.
        /// </summary>
        private const string CALLBACKS = "HF10Tutorial_Callbacks";

        private HF10TutorialScene _TutorialScene;
        private NinePatchTextBox _TxtBox;
        private IPointHand _PointHand;

        private HF10TutorialData _Data;

        public TS10WaitTilLeaves() : base("TS10InitialInformation"){}

        protected override void OnEnter()
        {
            base.OnEnter();

            // Switches away from the initial UI configuration that the scenario's Load sets.
            HeistUI.SetConfiguration("HF10UIConfig-TutorialStage1");

            _TutorialScene = GetScene<HF10TutorialScene>();
            _TxtBox = _TutorialScene.Get<NinePatchTextBox>("HF10Text");
            _PointHand = _TutorialScene.Get<IPointHand>("HF10PointHand-ShopKeeper");
            _Data = _TutorialScene.Get<HF10TutorialData>("HF10TutorialData");

            // The text box is shown here; later tutorial steps only change its text.
            _TxtBox.Visible = true;
            _TxtBox.ChangeText(_Data.WaitTilLeavesText, _Data.TextChangeTime);

            _PointHand.Visible = true;
            _PointHand.Start();

            // The first timer covers the text change plus the reading time and then stops the
            // hand.
            new TimedCallback(_Data.TextChangeTime + _Data.WaitTextTime, () =>
            {
                _PointHand.Stop();
                // The second timer starts only after the first fires, so the total is text change
                // + wait + PointHandDuration.
                new TimedCallback(_Data.PointHandDuration, () =>
                {
                    EndState = true;
                }, CALLBACKS);
            }, CALLBACKS);
        }

        protected override void OnExit()
        {
            base.OnExit();

            // Stops and hides the hand in case the state is left before the timers finish.
            _PointHand.Stop();
            _PointHand.Visible = false;

            TimedCallbackManager.CancelGroup(CALLBACKS);
        }
    }
}
