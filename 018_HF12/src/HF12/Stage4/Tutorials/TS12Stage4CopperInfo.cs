/*
 * Tutorial step that switches the UI to the stage-four tutorial layout, shows the copper text in
 * the shared text box and starts a pointing hand at the cop car. After WaitTextTime it stops the
 * hand and ends. The timed callback is filed under a group named after the state, so OnExit and
 * Dispose can cancel it and it cannot fire once the state has been left.
 */
using Core.Common.Helper;
using Core.Common.Objects.Tutorials;
using Core.Interfaces.Core.Animations;
using HeistCore;
using HeistCore.Interfaces.Tutorial.PointHand;
using HeistCore.States;
using HF12.Scenes;
using Kraken.Core.Events;
using Kraken.Core.GameLogic;

namespace HF12.Stage4.Tutorials
{
	public class TS12Stage4CopperInfo : TutorialState
	{
		#region Members

		private HF12TutorialData4 _TData;
		private HF12TutorialScene _TutorialScene;
		private IPointHand _Hand;
		private ITextBox _TxtBox;

		#endregion

		#region Properties

		/// <summary>
		/// The group name is unique to this state, e.g. TS12Stage4CopperInfo_Callbacks.
		/// </summary>
		private string Callbacks => StateName + "_Callbacks";

		#endregion

		public TS12Stage4CopperInfo() : base("TS12Stage4CopperInfo")
		{

		}

		protected override void OnEnter()
		{
			base.OnEnter();
			_TutorialScene = GetScene<HF12TutorialScene>();
			_TData = _TutorialScene.Get<HF12TutorialData4>();
			_Hand = _TutorialScene.Get<IPointHand>("HF12-Stage4-PointHand-CopCar");
			_TxtBox = _TutorialScene.Get<NinePatchTextBox>("HF12-Stage4-Text");

			HeistUI.SetConfiguration("HF12UIConfig-TutorialStage4");

			_TxtBox.Visible = true;

			_TxtBox.ChangeText(_TData.CopperWillRamText, _TData.TextChangeTime);

			_Hand.Visible = true;
			_Hand.Start();

			new TimedCallback(_TData.WaitTextTime, () =>
			{	
				_Hand.Stop();

				EndState = true;

			}, Callbacks);
		}

		protected override void OnExit()
		{
			base.OnExit();

			_Hand.Stop();

			TimedCallbackManager.CancelGroup(Callbacks);
		}

		public override void Dispose()
		{
			base.Dispose();

			TimedCallbackManager.CancelGroup(Callbacks);
		}
	}
}
