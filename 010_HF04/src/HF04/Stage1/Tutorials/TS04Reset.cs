/*
 * Unskippable final tutorial step. It resets every till and returns the UI to the same initial
 * configuration that the scenario's Load applies. It then shows a real-play confirmation popup,
 * and dismissing that popup sets EndState.
 */
using Core.Common.Attributes.Heist;
using Core.Common.Objects.Animations.Popups;
using HeistCore.Popups;
using HeistCore.States;
using HF04.Scenes;

namespace HF04.Stage1.Tutorials
{
    [UnSkippable]
    public class TS04Reset : TutorialState
    {
        private RealPlayConfirmationPopup _Popup;

        public TS04Reset() : base("TS04Reset")
        {
        }

        protected override void OnEnter()
        {
            base.OnEnter();

            var scene = GetScene<HF04Scene>();
            foreach (var bd in scene.Tills)
            {
                bd.Reset();
            }

            HeistUI.SetConfiguration("HF04UIConfig-Initial");

            //Prompt
            _Popup = PopupController.Instance.Create<RealPlayConfirmationPopup>();
            // Only the popup being dismissed ends this step; no timer does.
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
