/*
 * Tutorial step that shows the getaway text in the shared text box and ends after WaitTextTime.
 * Its only timed callback sits in a group for this state that both OnExit and Dispose cancel, so
 * it cannot end the state after it has been left or disposed.
 */
using Core.Common.Helper;
using Core.Common.Objects.Tutorials;
using Core.Interfaces.Core.Animations;
using HeistCore.States;
using HF12.Scenes;
using Kraken.Core.Events;
using Kraken.Core.GameLogic;

namespace HF12.Stage4.Tutorials
{
	public class TS12Stage4GetawayInfo : TutorialState
	{
		#region Members

		private HF12TutorialData4 _TData;
		private HF12TutorialScene _TutorialScene;
        private ITextBox _TxtBox;

		#endregion

		#region Properties

		private string Callbacks => StateName + "_Callbacks";

		#endregion

		public TS12Stage4GetawayInfo() : base("TS12Stage4GetawayInfo")
		{

		}

		protected override void OnEnter()
		{
			base.OnEnter();
			_TutorialScene = GetScene<HF12TutorialScene>();
			_TData = _TutorialScene.Get<HF12TutorialData4>();
            _TxtBox = _TutorialScene.Get<NinePatchTextBox>("HF12-Stage4-Text");

            _TxtBox.Visible = true;

            _TxtBox.ChangeText(_TData.ToGetAwayText, _TData.TextChangeTime);

			new TimedCallback(_TData.WaitTextTime, () =>
			{
				EndState = true;

			}, Callbacks);
		}

		protected override void OnExit()
		{
			base.OnExit();

			// This matters when the state is left before the wait is over; otherwise the callback
			// would set EndState on a state that is no longer running.
			TimedCallbackManager.CancelGroup(Callbacks);
		}

		public override void Dispose()
		{
			base.Dispose();

			TimedCallbackManager.CancelGroup(Callbacks);
		}
	}
}
