/*
 * Runs an unskippable tutorial step that teaches tapping the stage 2 helicopter. It sets up the
 * same helicopter with the model's tutorial tap count and shows a tap hand with instruction text.
 * The first tap stops the hand and swaps the text, and every tap moves the progress bar with
 * timing taken from the tutorial data. Completion disables the helicopter and ends the step. On
 * exit it deregisters, collapses the text box and hides the hand.
 */
using System;
using OpenTK;
using Core.Common.Attributes.Heist;
using Core.Interfaces.Heist.UI.ProgressBar;
using HeistCore.States;
using HF09.Scenes;
using HF09.Stage2.Interfaces;
using Core.Common.Helper;
using Core.Common.Objects.Tutorials;
using HeistCore.Interfaces.Tutorial.TapHand;

namespace HF09.Stage2.Tutorials
{
	[UnSkippable]
	public class TS09Stage2TapHelicopter : TutorialState, IStage2HelicopterListener
	{
		private HF09Model _Model;
		private HF09Scene2 _Scene2;
		private IStage2Helicopter _Helicopter;
		private HF09TutorialScene _TutorialScene;
		private HF09TutorialData2 _TData2;

		private NinePatchTextBox _Text;
		private ITapHand _TapHand;
		private int _Hits;

		private IHFUIProgressBar _ProgressBar;

		public TS09Stage2TapHelicopter() : base("TS09Stage2TapHelicopter")
		{
		}

		protected override void OnEnter()
		{
			base.OnEnter();

			_Model = GetModel<HF09Model>();
			_ProgressBar = GetUIComponent<IHFUIProgressBar>();
			_Scene2 = GetScene<HF09Scene2>();

			_Helicopter = _Scene2.Get<IStage2Helicopter>();
			_Helicopter.MaxStage = _Model.Stage2TutorialTaps;
			_Helicopter.GrabStatue(_Scene2.Get<IStage2Statue>());
			_Helicopter.SetEnabled(true);
			_Helicopter.SetVibrating(true);
			_Helicopter.RegisterListener(this);

			_TutorialScene = GetScene<HF09TutorialScene>();
			_TData2 = _TutorialScene.Get<HF09TutorialData2>();
			_TapHand = _TutorialScene.Get<ITapHand>("HF09HelicopterTapHand");
			_Text = _TutorialScene.Get<NinePatchTextBox>("HF09Stage2Text");
			_TapHand.Visible = true;
			_TapHand.Start();
			_Text.ChangeText(_TData2.ByTappingScreenText, _TData2.TextChangeTime);
		}

		protected override void OnExit()
		{
			base.OnExit();

			_Helicopter.DeregisterListener(this);
			_Text.ChangeSize(Vector2.Zero, TimeSpan.Zero);
		    _TapHand.Visible = false;
			_TapHand.Stop();
		}

		public void OnTapped(IStage2Helicopter helicopter)
		{
			// The post-increment compares the old count, so only the first tap passes.
			if (_Hits++ == 0)
			{
				_TapHand.Stop();
				_Text.ChangeText(_TData2.KeepTapping, _TData2.TextChangeTime);
			}

			_ProgressBar.SetProgress(helicopter.Progress, _TData2.ProgressBarTime(helicopter.Progress));
		}

		public void OnComplete(IStage2Helicopter helicopter)
		{
			_Helicopter.SetEnabled(false);
			EndState = true;
		}

		/// <summary>
		/// The tutorial never flies the helicopter off, so there is nothing to handle.
		/// </summary>
		public void OnFlownOffScreen(IStage2Helicopter helicopter)
		{
		}
	}
}
