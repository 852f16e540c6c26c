/*
 * Shows an "Easy!" message and ends the state after 2.3 seconds through a timed callback in a
 * named group.
 */
using Core.Common.Objects.Tutorials;
using HeistCore.States;
using HF06.Scenes;
using HF06.Stage1.Interfaces.Crate;
using Kraken.Core.Events;
using System;

namespace HF06.Stage1.Tutorials.States
{
    public class TS06Easy : TutorialState
    {
		private const string CALLBACK = "TS06EASY_CALLBACKS";

        private NinePatchTextBox _LowerBox;

        public TS06Easy() : base(nameof(TS06Easy))
        {
        }

        protected override void OnEnter()
        {
            base.OnEnter();
            _LowerBox = GetScene<HF06TutorialScene>().TextBox;
            _LowerBox.ChangeText("Easy!", TimeSpan.FromSeconds(0.3), null);

            new TimedCallback(TimeSpan.FromSeconds(2.3d), () => EndState = true, CALLBACK);
        }

		protected override void OnExit()
		{
			base.OnExit();
			// Cancelling the group stops a pending timer from setting EndState after the state has
			// already exited.
			TimedCallbackManager.CancelGroup(CALLBACK, false);
		}
	}
}
