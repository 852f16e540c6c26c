/*
 * Shows the real-play confirmation popup after the tutorial. Entering restores the initial UI
 * configuration, creates the popup through the shared popup controller and animates it in. The
 * state ends once the popup is dismissed.
 */
namespace HF11
{
    using Core.Common.Objects.Animations.Popups;
    using HeistCore.Popups;
    using HeistCore.States;

    public class TS11ConfirmRealPlay : TutorialState
    {
        private RealPlayConfirmationPopup _Popup;

        public TS11ConfirmRealPlay() : base("TS11ConfirmRealPlay")
        {
        }

        protected override void OnEnter()
        {
            base.OnEnter();

            this.HeistUI.SetConfiguration("HF11UIConfig-Initial");
            
            this._Popup = Core.Common.Objects.Animations.Popups.PopupController.Instance.Create<RealPlayConfirmationPopup>();
            // The state ends only through this handler, so it waits until the popup is dismissed.
            this._Popup.OnDimissed += this.OnDimissed;
            this._Popup.Visible = true;
            this._Popup.StartAnimatingIn(true);
        }

        private void OnDimissed(BasePopup obj)
        {
            this.EndState = true;
        }
    }
}
