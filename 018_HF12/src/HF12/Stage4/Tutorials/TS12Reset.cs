/*
 * Final tutorial state, marked unskippable. It puts the scenes and UI back into their first-stage
 * layout, then waits for the real-play confirmation popup to be dismissed before ending.
 */
using Core.Common.Attributes.Heist;
using Core.Common.Objects.Animations.Popups;
using Core.Interfaces.Core;
using HeistCore;
using HeistCore.Popups;
using HeistCore.States;
using HF12.Scenes;
using Kraken.Core.Events;
using Kraken.Core.Layout;
using System.Linq;

namespace HF12.Stage4.Tutorials
{
    [UnSkippable]
    public class TS12Reset : TutorialState
    {
        RealPlayConfirmationPopup _Popup;

        public TS12Reset() : base(nameof(TS12Reset))
        {
        }

        protected override void OnEnter()
        {
            base.OnEnter();

            // Only scenes that implement IResettable are reset. Of those, HF12Scene1 is made
            // visible and the rest are hidden; other scenes keep their visibility.
            foreach (var resettableScene in Scenario.ActiveScenes.Values.OfType<IResettable>())
            {
                resettableScene.Reset();
                ((Scene)resettableScene).Visible = resettableScene is HF12Scene1;
            }

            HeistUI.SetConfiguration("HF12UIConfig-Stage1");
            // Matches the offset set in HF12Scenario.Load.
            HeistAnchor.SetResolutionOffset(-180);

            // Show the realplay confirmation
            _Popup = PopupController.Instance.Create<RealPlayConfirmationPopup>();
            _Popup.OnDimissed += OnDismissed;
            _Popup.Visible = true;
            _Popup.StartAnimatingIn(false);
        }

        private void OnDismissed(BasePopup obj)
        {
            // Dismissing the popup is the only thing that ends this state.
            EndState = true;
        }
    }
}
