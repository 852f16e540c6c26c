/*
 * Runs a tutorial step that points at the damage meter. It disables door smashing, shows and
 * starts a pointing hand, and swaps the tutorial text box to the damage-meter text. Once that text
 * is shown, a 3 second timed callback ends the state. The callback is filed under a group named
 * after the state, so leaving the state early cancels it in OnExit.
 */
using Core.Common.Helper;
using Core.Interfaces.Heist.UI.ProgressBar;
using HeistCore.Interfaces.Tutorial.PointHand;
using HeistCore.States;
using System;
using HF07.Scenes;
using Kraken.Core.Events;
using Core.Common.Objects.Tutorials;
using HF07.Stage1.Interfaces;
using OpenTK;
using HF07.Tutorials;

namespace HF07.Stage1.Tutorials
{
    public class TS07ShowDamageMax : TutorialState
    {
        private string _Callbacks;
        private ISmashDoors _SmashDoors;
        private IPointHand _PointHand;
        private NinePatchTextBox _TextBox;
        private HF07TutorialData _Data;

        public TS07ShowDamageMax() : base(nameof(TS07ShowDamageMax))
        {
        }

        protected override void OnEnter()
        {
            base.OnEnter();
            // A group name unique to this state lets OnExit cancel only the callbacks it created.
            _Callbacks = StateName + "Callbacks";

            var stage = GetScene<HF07Scene1>();
            var tutorialStage = GetScene<HF07TutorialScene>();
            tutorialStage.Visible = true;
            _Data = tutorialStage.Get<HF07TutorialData>();

            _SmashDoors = stage.Get<ISmashDoors>();
            // Smashing is switched off so taps during this explanation do not damage the doors.
            _SmashDoors.Active = false;
            _PointHand = tutorialStage.Get<IPointHand>("HF07DamageMeterPointHand");
            _PointHand.Visible = true;
            _PointHand.Start();

            _TextBox = tutorialStage.Get<NinePatchTextBox>();
            // DamageMeterInformationShown runs only after the text change finishes, so the 3
            // second wait counts from when the text is fully shown.
            _TextBox.ChangeText(_Data.DamageMeterMaxText, _Data.TextChangeTime, DamageMeterInformationShown);
        }

        private void DamageMeterInformationShown()
        {
            new TimedCallback(TimeSpan.FromSeconds(3), () => EndState = true, _Callbacks);
        }

        protected override void OnExit()
        {
            base.OnExit();

            _PointHand.Stop();
            TimedCallbackManager.CancelGroup(_Callbacks, false);
        }
    }
}
