/*
 * Runs after the tutorial and before real play. It restores the initial UI configuration, resets
 * every active scene that implements IResettable, and shows a real-play confirmation popup.
 * Dismissing the popup ends the state.
 */
using System.Linq;
using Core.Common.Attributes.Heist;
using Core.Interfaces.Core;
using Core.Interfaces.Heist.UI.Attempts;
using HeistCore;
using HeistCore.Popups;
using HeistCore.States;
using Kraken.Core;
using Core.Common.Objects.Animations.Popups;

namespace HF05.Stage1.Tutorials
{
	public class TS05Reset : TutorialState
	{
		private RealPlayConfirmationPopup _Popup;

		public TS05Reset() : base("TSResetHF05")
		{
		}

		protected override void OnEnter()
		{
			base.OnEnter();

			HeistUI.SetConfiguration("HF05UIConfig-Initial");
			// Scenes that do not implement IResettable are left unchanged.
			var resetScenes = Scenario.ActiveScenes.Values.OfType<IResettable>();
			foreach (var resetScene in resetScenes)
			{
				resetScene.Reset();
			}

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
