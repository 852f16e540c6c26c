/*
 * Final tutorial step. It resets every resettable object in the active scenes and restores the
 * initial UI layout. It then shows the real-play confirmation popup and ends when that popup is
 * dismissed. Marked UnSkippable.
 */
using System.Collections.Generic;
using System.Linq;
using Core.Common.Attributes.Heist;
using Core.Common.Helper;
using Core.Interfaces.Core;
using HF07.Stage1;
using HeistCore.Popups;
using Core.Common.Objects.Animations.Popups;
using HeistCore.States;

namespace HF07.Stage2.Tutorials
{
    [UnSkippable]
    public class TS07Reset : TutorialState
    {
        public TS07Reset()
            : base("TSResetHF07")
        {
        }

        RealPlayConfirmationPopup _Popup;

        protected override void OnEnter()
        {
            base.OnEnter();

            // Collects scenes that are themselves resettable plus every resettable object inside
            // each scene, so both levels return to their starting state.
            var resets = this.Scenario.ActiveScenes.Values.OfType<IResettable>().ToList();
            resets.AddRange(this.Scenario.ActiveScenes.Values.SelectMany(s => s.GetAll<IResettable>()));

            foreach (var reset in resets)
            {
                reset.Reset();
            }

            HeistUI.SetConfiguration("HF07UIConfig-Initial");

            _Popup = PopupController.Instance.Create<RealPlayConfirmationPopup>();

            _Popup.OnDimissed += OnDimissed;

            _Popup.Visible = true;

            _Popup.StartAnimatingIn(false);
        }

        private void OnDimissed(BasePopup obj)
        {
            // Dismissal is the only path that ends this state.
            this.EndState = true;
        }
    }
}
