/*
 * A tutorial step that cannot be skipped and moves play from the tutorial to the real game. It
 * resets every active scene that implements IResettable, swaps the tutorial scene for the stage
 * scene, applies the Stage1 UI configuration and shows a real-play confirmation popup. The step
 * ends when that popup is dismissed.
 */
using System.Linq;
using Core.Common.Attributes.Heist;
using Core.Common.Objects.Animations.Popups;
using Core.Interfaces.Core;
using HeistCore.Popups;
using HeistCore.States;
using HF10.Scenes;

namespace HF10.Stage1.Tutorials
{
	[UnSkippable]
	public class TS10Reset : TutorialState
	{
		private RealPlayConfirmationPopup _Popup;

		public TS10Reset()
			: base("TS10Reset")
		{
		}

		protected override void OnEnter()
		{
			base.OnEnter();

			foreach (var resettable in Scenario.ActiveScenes.Values.OfType<IResettable>())
			{
				resettable.Reset();
			}
			GetScene<HF10TutorialScene>().Visible = false;
			GetScene<HF10Scene1>().Visible = true;

			HeistUI.SetConfiguration("HF10UIConfig-Stage1");

			_Popup = PopupController.Instance.Create<RealPlayConfirmationPopup>();
			_Popup.OnDimissed += OnDismissed;
			_Popup.Visible = true;
			_Popup.StartAnimatingIn(true);
		}

		private void OnDismissed(BasePopup obj)
		{
			EndState = true;
		}
	}
}
