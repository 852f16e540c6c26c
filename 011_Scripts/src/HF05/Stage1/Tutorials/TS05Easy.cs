/*
 * Shows a short message in the lower tutorial text box and waits two seconds after the text
 * finishes. It then shrinks the box to zero and ends the state once the shrink completes.
 */
using Core.Common.Attributes.Heist;
using Core.Common.Objects.Tutorials;
using Core.Interfaces.Heist.UI.Attempts;
using HeistCore.States;
using HF05.Scenes;
using Kraken.Core;
using Kraken.Core.Events;

namespace HF05.Stage1.Tutorials
{
	public class TS05Easy : TutorialState
	{
		private const string CALLBACKS = "TS_EASY_INFO";
		private NinePatchTextBox _TxtBox;

		public TS05Easy() : base("TS05Easy")
		{ }

		protected override void OnEnter()
		{
			base.OnEnter();
			_TxtBox = GetScene<HF05TutorialScene>().TextBoxLower;
			_TxtBox.Visible = true;

			_TxtBox.ChangeText("Easy!", System.TimeSpan.FromSeconds(0.2f), () =>
			{
				new TimedCallback(System.TimeSpan.FromSeconds(2), End, CALLBACKS);
			});
		}

		private void End()
		{
			_TxtBox.Skip();
			_TxtBox.ChangeSize(OpenTK.Vector2.Zero, System.TimeSpan.FromSeconds(0.2f), () =>
			{
				EndState = true;
			});
			TimedCallbackManager.CancelGroup(CALLBACKS);
		}

		protected override void OnExit()
		{
			base.OnExit();

			TimedCallbackManager.CancelGroup(CALLBACKS);
			_TxtBox.Visible = false;
			// Restores the box to full size instantly so the next step that reuses it does not
			// start collapsed.
			_TxtBox.ChangeSize(OpenTK.Vector2.One, System.TimeSpan.Zero);
		}
	}
}
