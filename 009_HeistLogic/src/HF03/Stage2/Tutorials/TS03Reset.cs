/*
 * Prepares real play after the tutorial. It resets every active scene that implements IResettable,
 * restores the -100 anchor offset and the initial UI configuration that Load applied, then
 * animates in the real-play confirmation popup. The state ends only when that popup is dismissed.
 */
using System.Linq;
using Core.Common.Objects.Animations.Popups;
using Core.Interfaces.Core;
using HeistCore;
using HeistCore.Popups;
using HeistCore.States;

namespace HF03.Stage2.Tutorials
{
    public class TS03Reset : TutorialState
    {
        private RealPlayConfirmationPopup _Popup;
        public TS03Reset() : base("TSResetHF03")
        {

        }

        protected override void OnEnter()
        {
            base.OnEnter();

            foreach (var resetable in Scenario.ActiveScenes.Values.OfType<IResettable>())
            {
                resetable.Reset();
            }

            HeistAnchor.SetResolutionOffset(-100f);
            HeistUI.SetConfiguration("HF03UIConfig-Initial");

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
