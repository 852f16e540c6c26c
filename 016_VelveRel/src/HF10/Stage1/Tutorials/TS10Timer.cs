/*
 * A tutorial step that points at the timer. It shows the timer hand and text, stops the hand and
 * shrinks the text box once the reading time is over, then hides the tutorial scene and ends.
 */
using Core.Common.Helper;
using Core.Common.Objects.Tutorials;
using HeistCore.Interfaces.Tutorial.PointHand;
using HeistCore.States;
using HF10.Scenes;
using Kraken.Core.Events;
using OpenTK;

namespace HF10.Stage1.Tutorials
{
	public class TS10Timer : TutorialState
	{
		private const string CALLBACKS = "Clothes_Collect_Callbacks";

		private HF10TutorialScene _TutorialScene;
		private HF10TutorialData _Data;
		private NinePatchTextBox _TxtBox;
		private IPointHand _TimerPointHand;

		public TS10Timer()
			: base("TS10Timer")
		{
		}

		protected override void OnEnter()
		{
			base.OnEnter();
			_TutorialScene = GetScene<HF10TutorialScene>();
			_Data = _TutorialScene.Get<HF10TutorialData>("HF10TutorialData");
			_TxtBox = _TutorialScene.Get<NinePatchTextBox>("HF10Text");
			_TimerPointHand = _TutorialScene.Get<IPointHand>("HF10PointHand-Timer");

			_TimerPointHand.Visible = true;
			_TimerPointHand.Start();
			_TxtBox.ChangeText(_Data.TimerInRealPlayText, _Data.TextChangeTime);

			// With a TextChangeTime of 0.5 s and a WaitTextTime of 2 s, the shrink starts at 2.5 s
			// and the state ends at 3.5 s, because the second wait is twice TextChangeTime.
			var resetCallback = new TimedCallback(
				_Data.TextChangeTime + _Data.WaitTextTime,
				() =>
				{
					_TimerPointHand.Stop();
					_TxtBox.ChangeSize(Vector2.Zero, _Data.TextChangeTime);

					var endCallback = new TimedCallback(_Data.TextChangeTime + _Data.TextChangeTime, () =>
					{
						_TutorialScene.Visible = false;
						EndState = true;
					}, CALLBACKS, TimedCallback.CallbackLevel.Game);
				}, CALLBACKS, TimedCallback.CallbackLevel.Game);
		}

		protected override void OnExit()
		{
			base.OnExit();
			// Cancelling the group stops the chained callbacks if the state is left early; the
			// text box and hand are hidden in every case.
			TimedCallbackManager.CancelGroup(CALLBACKS, false);
			_TxtBox.Visible = false;
			_TimerPointHand.Visible = false;
		}
	}
}
