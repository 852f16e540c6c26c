/*
 * Returns everything to its initial state and then waits for the player to dismiss a real-play
 * confirmation popup, which ends the state.
 */
namespace HF01.Stage1.Tutorials
{
    using HeistCore.States;
    using HeistCore.Popups;
    using Core.Common.Objects.Animations.Popups;
    using System.Linq;
    using Core.Interfaces.Core;
    using Kraken.Core.Layout;
    using HF01.Scenes;
    using HF01.Stage1.Interfaces;

    public class TS01Reset : TutorialState
    {
        private RealPlayConfirmationPopup _Popup;

        public TS01Reset()
            : base("TSResetHF03")
        {

        }

        protected override void OnEnter()
        {
            base.OnEnter();

            HeistUI.SetConfiguration("HF01UIConfig-Initial");

            // Reset all scenes
            foreach (IResettable scene in Scenario.ActiveScenes.Values.OfType<IResettable>())
            {
                scene.Reset();
            }

            _Popup = PopupController.Instance.Create<RealPlayConfirmationPopup>();

            _Popup.OnDimissed += OnDimissed;
            _Popup.Visible = true;
            _Popup.StartAnimatingIn(true);
        }

        /// <summary>
        /// Any dismissal ends the state; the popup passed in is not inspected.
        /// </summary>
        private void OnDimissed(BasePopup obj)
        {
            EndState = true;
        }
    }
}
