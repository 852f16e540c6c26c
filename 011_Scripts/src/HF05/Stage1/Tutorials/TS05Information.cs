/*
 * First tutorial step. It makes the tutorial scene and its lower text box visible with an
 * instruction, switches the head UI to the tutorial configuration, and ends after a fixed 2.3
 * seconds whatever the text animation is doing.
 */
using System;
using Core.Common.Attributes.Heist;
using Core.Common.Helper;
using Core.Common.Objects.Tutorials;
using Core.Interfaces.Heist.UI.Attempts;
using HeistCore.States;
using HF05.Scenes;
using Kraken.Core;
using Kraken.Core.Events;

namespace HF05.Stage1.Tutorials
{
	public class TS05Information : TutorialState
	{
		private const string CALLBACKS = "TS05INFO";
		private NinePatchTextBox _TextBox;

		public TS05Information() : base("TS05Information")
		{ }

		protected override void OnEnter()
		{
			base.OnEnter();
			var scene = GetScene<HF05TutorialScene>();
			scene.Visible = true;
			_TextBox = scene.Get<NinePatchTextBox>("HF05TextBoxLower");
			_TextBox.Visible = true;
			_TextBox.ChangeText("Follow the order!", TimeSpan.FromSeconds(0.30f));
			HeistUI.SetConfiguration("HF05UIConfig-Tutorial");

			new TimedCallback(TimeSpan.FromSeconds(2.3f), () =>
			{
				EndState = true;
			}, CALLBACKS);
		}

		protected override void OnExit()
		{
			base.OnExit();

			// Cancelling the group stops the timer from setting EndState after the state has
			// already left.
			TimedCallbackManager.CancelGroup(CALLBACKS);
		}
	}
}
