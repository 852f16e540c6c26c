/*
 * Opens the tutorial: makes the tutorial scene and its upper text box visible, shows the ordering
 * instruction, switches the UI to the tutorial-start configuration and ends itself after 2.3
 * seconds.
 */
using HeistCore.States;
using HF01.Scenes;
using Kraken.Core.Events;
using Core.Common.Objects.Tutorials;

namespace HF01.Stage1.Tutorials
{
    public class TS01Information : TutorialState
    {
        private const string CALLBACKS = "TS01INFO";
        private bool _Ending;
        private NinePatchTextBox _TextBox;

        public TS01Information()
            : base("TS01Information")
        {
        }

        protected override void OnEnter()
        {
            base.OnEnter();

            HF01TutorialScene scene = GetScene<HF01TutorialScene>();

            scene.Visible = true;

            _TextBox = scene.TextBoxUpper;
            _TextBox.Visible = true;

            _TextBox.ChangeText("Follow the order!", System.TimeSpan.FromSeconds(0.3));

            HeistUI.SetConfiguration("HF01UIConfig-TutorialStart");

            // The 2.3-second timer is counted from entry, not from the end of the 0.3-second text
            // change.
            new TimedCallback(System.TimeSpan.FromSeconds(2.3), () =>
            {
                EndState = true;
            }, CALLBACKS);
        }

        protected override void OnExit()
        {
            base.OnExit();

            // Cancels the timer if the state is left early.
            TimedCallbackManager.CancelGroup(CALLBACKS);
        }
    }
}
