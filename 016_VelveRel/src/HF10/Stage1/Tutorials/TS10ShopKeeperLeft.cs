/*
 * A tutorial step that sends the shopkeeper away and, once he reports being distracted, shows the
 * text about his leaving. It ends after the text has changed and stayed up for the wait time.
 * Alerts are ignored here. On exit it deregisters from the shopkeeper and cancels the pending end
 * callback.
 */
using Core.Common.Helper;
using Core.Common.Objects.Tutorials;
using Core.Interfaces.Core;
using HeistCore.States;
using HF10.Scenes;
using HF10.Stage1.Interfaces;
using Kraken.Core.Events;

namespace HF10.Stage1.Tutorials
{
	public class TS10ShopKeeperLeft : TutorialState, IShopKeeperListener
	{
		private const string CALLBACKS = "HF10Tutorial_Callbacks";

		private HF10TutorialScene _TutorialScene;
		private HF10Scene1 _Scene;

		private NinePatchTextBox _TxtBox;
		private IShopKeeper _ShopKeeper;
		private HF10TutorialData _Data;

		public TS10ShopKeeperLeft()
			: base("TS10SecondInformation")
		{
		}

		protected override void OnEnter()
		{
			base.OnEnter();

			_TutorialScene = GetScene<HF10TutorialScene>();
			_Data = _TutorialScene.Get<HF10TutorialData>();
			_Scene = GetScene<HF10Scene1>();

			_TxtBox = _TutorialScene.Get<NinePatchTextBox>("HF10Text");
			_ShopKeeper = _Scene.Get<IShopKeeper>();
			_ShopKeeper.RegisterListener(this);
			_ShopKeeper.Distract();
		}

		public void OnAlert()
		{
		}

		public void OnDistracted()
		{
			_TxtBox.ChangeText(_Data.ShopKeeperLeftText, _Data.TextChangeTime);

			// With a TextChangeTime of 0.5 s and a WaitTextTime of 2 s, the state ends 2.5 s after
			// the distraction.
			var timerCallback = new TimedCallback(_Data.TextChangeTime + _Data.WaitTextTime,
				() => { EndState = true; }, CALLBACKS, TimedCallback.CallbackLevel.Game);
		}

		protected override void OnExit()
		{
			base.OnExit();
			_ShopKeeper.DeregisterListener(this);
			TimedCallbackManager.CancelGroup(CALLBACKS, false);
		}
	}
}
