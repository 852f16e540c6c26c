/*
 * Prepares real play after the tutorial. It switches the UI back to the initial configuration.
 * Once that finishes, it resets every active scene that is resettable and shows a confirmation
 * popup; dismissing the popup ends the state.
 */
#region Using Directives

using System.Collections.Generic;

using Core.Common.Objects.Animations.Popups;
using Core.Interfaces.Core;

using HeistCore.Popups;
using HeistCore.States;

using Kraken.Core.Layout;

#endregion

namespace HF02.Stage1.Tutorials
{
    public class TS02Reset : TutorialState
    {
        public TS02Reset() : base("TSResetHF02")
        {
        }

        #region Private Members

        private RealPlayConfirmationPopup _Popup;

        #endregion

        protected override void OnEnter()
        {
            base.OnEnter();
            // The scene reset and the popup wait for the configuration change, so they happen only
            // after the UI has switched back.
            HeistUI.SetConfiguration("HF02UIConfig-Initial", () =>
            {
                foreach (KeyValuePair<string, Scene> pair in Scenario.ActiveScenes)
                {
                    if (pair.Value is IResettable res)
                        res.Reset();
                }
                _Popup = PopupController.Instance.Create<RealPlayConfirmationPopup>();
                _Popup.OnDimissed += OnDimissed;
                _Popup.Visible = true;
                _Popup.StartAnimatingIn(true);
            });
        }

        private void OnDimissed(BasePopup obj)
        {
            EndState = true;
        }
    }
}
