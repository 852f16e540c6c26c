/*
 * Returns the heist to its starting look after the tutorial: it resets every resettable scene,
 * shows only the first scene with the stage-one UI configuration, and waits for the real-play
 * confirmation popup to be dismissed before ending.
 */
using System.Linq;
using Core.Common.Objects.Animations.Popups;
using Core.Data.Server.Responses;
using Core.Interfaces.Core;
using HeistCore;
using HeistCore.Data;
using HeistCore.Popups;
using HeistCore.States;
using HF08.Scenes;

namespace HF08.Stage2.Tutorials
{
    public class TS08Reset : TutorialState
    {
        private RealPlayConfirmationPopup _Popup;

        public TS08Reset() : base("TSResetHF08")
        {
        }

        protected override void OnEnter()
        {
            base.OnEnter();

            // OfType skips scenes that do not implement IResettable, so only those that do are
            // rewound.
            foreach (var resettable in Scenario.ActiveScenes.Values.OfType<IResettable>())
            {
                resettable.Reset();
            }
            
            this.GetScene<HF08Scene1>().Visible = true;
            this.GetScene<HF08Scene2>().Visible = false;
            this.GetScene<HF08Scene3>().Visible = false;
            HeistUI.SetConfiguration("HF08UIConfig-Stage1");

            _Popup = PopupController.Instance.Create<RealPlayConfirmationPopup>();
            _Popup.OnDimissed += OnDimissed;
            _Popup.Visible = true;
            _Popup.StartAnimatingIn(false);
        }

        private void OnDimissed(BasePopup obj)
        {
            EndState = true;
        }
    }
}
