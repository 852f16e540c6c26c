/*
 * Makes the tutorial text box visible, shows the grab instruction and ends the state after 2.3
 * seconds through a timed callback in its own group.
 */
using Core.Common.Objects.Tutorials;
using HeistCore.States;
using HF06.Scenes;
using HF06.Stage1.Interfaces.Crate;
using HF06.Stage1.Interfaces.Shelf;
using Kraken.Core.Events;
using System;

namespace HF06.Stage1.Tutorials.States
{
	public class TS06GrabBottleText : TutorialState
	{
		private const string CALLBACKS = "TS06_GRAB_TEXT_CB";

		private HF06TutorialScene _TutorialScene;
		private NinePatchTextBox _LowerTextBox;

		public TS06GrabBottleText() : base(nameof(TS06GrabBottleText))
		{
		}

		protected override void OnEnter()
		{
			base.OnEnter();

			_TutorialScene = GetScene<HF06TutorialScene>();
			_LowerTextBox = _TutorialScene.TextBox;

			// In the stage's tutorial list this is the first text step, so the later steps that
			// only change the text rely on it having shown the box.
			_LowerTextBox.Visible = true;
			_LowerTextBox.ChangeText("Grab the following bottle", TimeSpan.FromSeconds(0.3), null);

			new TimedCallback(TimeSpan.FromSeconds(2.3d), () => EndState = true, CALLBACKS);
		}

		protected override void OnExit()
		{
			base.OnExit();
			// Cancels the pending timer so it cannot end the state after exit.
			TimedCallbackManager.CancelGroup(CALLBACKS, false);
		}
	}
}
