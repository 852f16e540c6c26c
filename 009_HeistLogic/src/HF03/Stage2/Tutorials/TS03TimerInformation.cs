/*
 * Points out the timer: the lower text box shows its message while the pointing hand runs, and
 * once the text change finishes a three-second timed callback in the CALLBACKS group calls End.
 * End skips the text, shrinks the box, stops the hand when the shrink finishes and cancels the
 * group. OnExit hides the box and cancels the group again, so a pending callback cannot fire after
 * the state is left.
 */
using System;
using Core.Interfaces.Heist.UI;
using Core.Interfaces.Heist.UI.ProgressBar;
using HeistCore;
using HeistCore.Interfaces.Tutorial.PointHand;
using HF03.Scenes;
using Core.Common.Objects.Tutorials;
using HeistCore.Interfaces.Pickups;
using Kraken.Core.Events;
using HeistCore.States;
using OpenTK;

namespace HF03.Stage2.Tutorials
{
    public class TS03TimerInformation : TutorialState
    {
        private IPointHand _PointHand;
        /// <summary>
        /// Group name used to cancel any pending callbacks this state created.
        /// </summary>
        private const string CALLBACKS = "TS_JEWELLER_INFO";

        private NinePatchTextBox _TxtBox;
        private HF03Scene2 _Scene;
		private ILootCollector _LootCollector;
		private IHFUIProgressBar _ProgressBar;


		public TS03TimerInformation() : base("TS03TimerInformation")
        {

        }

        protected override void OnEnter()
        {
            base.OnEnter();
            HeistUI.SetConfiguration("HF03UIConfig-TutorialStage2");

            _TxtBox = GetScene<HF03TutorialScene>().TextBoxLower;
			_PointHand = GetScene<HF03TutorialScene>().PointHand;

			_ProgressBar = HeistUI.Get<IHFUIProgressBar>();
			_Scene = GetScene<HF03Scene2>();
			_LootCollector = _Scene.LootCollector;
            _TxtBox.ChangeText("You are against the timer in real play!", TimeSpan.FromSeconds(0.2), 
                () =>
                { 
                    new TimedCallback(TimeSpan.FromSeconds(3), End, CALLBACKS);
                       
                });

            _TxtBox.Visible = true;
            _PointHand.Visible = true;
            _PointHand.Start();
        }

        private void End()
        {
            _TxtBox.Skip();
            // The hand stops only after the shrink animation completes.
            _TxtBox.ChangeSize(Vector2.Zero, TimeSpan.FromSeconds(0.2), () =>
            {
                _PointHand.Stop();
                EndState = true;
            });

            TimedCallbackManager.CancelGroup(CALLBACKS);
            EndState = true;
        }

        protected override void OnExit()
        {
            base.OnExit();
            _TxtBox.ChangeSize(Vector2.Zero, TimeSpan.Zero);
            _TxtBox.Visible = false;
            TimedCallbackManager.CancelGroup(CALLBACKS);
        }
    }
}
