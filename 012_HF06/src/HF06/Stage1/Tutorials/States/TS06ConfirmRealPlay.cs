/*
 * Prepares for real play after the tutorial. It resets each active scene that is resettable, sets
 * the crate capacity to the model's rounds and restores the initial UI configuration. It then
 * shows a confirmation popup, and dismissing the popup ends the state.
 */
using Core.Common.Objects.Animations.Popups;
using Core.Interfaces.Core;
using Core.Interfaces.Heist.UI;
using HeistCore.Popups;
using HeistCore.States;
using HF06.Scenes;
using HF06.Stage1.Interfaces.Crate;
using HF06.Stage1.Interfaces.Shelf;
using Kraken.Core.GameLogic;
using System.Linq;
using Helpers = Core.Common.Helper.SceneExtensions;

namespace HF06.Stage1.Tutorials.States
{
	public class TS06ConfirmRealPlay : TutorialState
	{
		private RealPlayConfirmationPopup _Popup;

		public TS06ConfirmRealPlay() : base(nameof(TS06ConfirmRealPlay))
		{
		}

		protected override void OnEnter()
		{
			base.OnEnter();

            //Reset all scenes so that we can properly play a heist
            foreach (var s in Scenario.ActiveScenes.Values.OfType<IResettable>())
            {
                s.Reset();
            }

			var scene = GetScene<HF06Scene>();

			var crate = Helpers.Get<ICrate>(scene);
			// Rounds equals BottlesToFind; this replaces the TutorialBottles capacity the tutorial
			// set earlier.
			crate.MaxBottles = GetModel<HF06Model>().Rounds;

			IHeistUI heistUI = HeistUI;
			heistUI.SetConfiguration("HF06UIConfig-Initial");

			_Popup = PopupController.Instance.Create<RealPlayConfirmationPopup>();

			_Popup.OnDimissed += OnDimissed;
			_Popup.Visible = true;
			_Popup.StartAnimatingIn(true);
		}

		private void OnDimissed(BasePopup obj)
		{
			EndState = true;
		}
	}
}
