/*
 * An unskippable tutorial step. It types an attempts message into the lower tutorial text box with
 * the pointing hand running, waits three seconds after the text appears, then collapses the box
 * and resets the hotel scene. On exit it refreshes the attempts bar from the model, restores the
 * initial UI configuration and hides the hand and box.
 */
using Core.Common.Attributes.Heist;
using Core.Common.Objects.Tutorials;
using Core.Interfaces.Heist.UI.Attempts;
using HeistCore.Interfaces.Tutorial.PointHand;
using HeistCore.States;
using HF05.Scenes;
using Kraken.Core;
using Kraken.Core.Events;

namespace HF05.Stage1.Tutorials
{
	[UnSkippable]
	public class TS05AttemptInformation : TutorialState
	{
		private IPointHand _PointHand;
		private HF05Scene _Scene;

		private const string CALLBACKS = "TS_LOCKER_INFO";
		private NinePatchTextBox _TxtBox;

		public TS05AttemptInformation() : base("TS05TimerInformation")
		{
		}

		protected override void OnEnter()
		{
			base.OnEnter();

			_TxtBox = GetScene<HF05TutorialScene>().TextBoxLower;
			_PointHand = GetScene<HF05TutorialScene>().PointHand;
			_Scene = GetScene<HF05Scene>();

			// The message text is fixed and is not read from MaxAttempts.
			_TxtBox.ChangeText("You get 5 attempts in real play!", System.TimeSpan.FromSeconds(0.2f), () =>
			{
				new TimedCallback(System.TimeSpan.FromSeconds(3), End, CALLBACKS);
			});
			_TxtBox.Visible = true;
			_PointHand.Visible = true;
			_PointHand.Start();
		}

		private void End()
		{
			_TxtBox.Skip();
			_TxtBox.ChangeSize(OpenTK.Vector2.Zero, System.TimeSpan.FromSeconds(0.2f), () =>
			{
				_PointHand.Stop();
				_TxtBox.Visible = false;
				_Scene.Reset();
				EndState = true;
			});
			// The hand is stopped and the state ended right away, without waiting for the collapse
			// callback.
			_PointHand.Stop();
			EndState = true;
		}

		protected override void OnExit()
		{
			base.OnExit();

			var model = GetModel<HF05Model>();
			GetUIComponent<IHFUIAttemptsBar>().SetAttempts(model.MaxAttempts - model.CurrentAttempts, model.MaxAttempts);
			HeistUI.SetConfiguration("HF05UIConfig-Initial");

			_PointHand.Visible = false;
			_TxtBox.Visible = false;

			// Cancels the three-second timer in case the state exits before it fires.
			TimedCallbackManager.CancelGroup(CALLBACKS);
		}
	}
}
