/*
 * Runs the tutorial step that tells the player to hold the dial. On entry it disables the safe
 * dial and shows the hold instruction. After a timed wait it marks one successful attempt and
 * shows a well-done message, and after a second equal wait it ends the state. Both waits go in one
 * callback group named after the state, and exit cancels that group so pending callbacks do not
 * fire after the state is left.
 */
using System;
using Core.Common.Helper;
using Core.Common.Objects.Tutorials;
using Core.Interfaces.Heist.UI.Attempts;
using Core.Interfaces.Heist.UI.Timer;
using HF12.Scenes;
using HF12.Stage2.Interfaces;
using HeistCore.States;
using Kraken.Core.Events;

namespace HF12.Stage2.Tutorials
{
    public class TS12Stage2HoldDial : TutorialState
    {
        private string Callbacks { get { return StateName + "_Callbacks"; } }

        private HF12Model _Model;
        private HF12TutorialScene _TutorialScene;
        private HF12TutorialData2 _Data2;
        private NinePatchTextBox _TextBox;
        private ISafeDial _SafeDial;

        public TS12Stage2HoldDial() : base("TS12Stage2HoldDial")
        {
        }

        protected override void OnEnter()
        {
            base.OnEnter();
            _Model = GetModel<HF12Model>();
            HF12Scene2 scene2 = GetScene<HF12Scene2>();
            _SafeDial = scene2.Get<ISafeDial>();
            // Input on the dial is off for this step; the success below comes from the timer, not
            // from the player.
            _SafeDial.SetEnabled(false);
            _TutorialScene = GetScene<HF12TutorialScene>();
            _Data2 = _TutorialScene.Get<HF12TutorialData2>();
            _TextBox = _TutorialScene.Get<NinePatchTextBox>();
            _TextBox.Visible = true;
            _TextBox.ChangeText(_Data2.HoldDialText, _Data2.TextChangeTime);
            // Delay = text change time + text wait time + model hold seconds; with 0.5 s, 2 s and
            // 3 s, WellDone runs 5.5 s after entry.
            new TimedCallback(_Data2.TextChangeTime + _Data2.WaitTextTime + TimeSpan.FromSeconds(_Model.Stage2HoldSeconds), WellDone, Callbacks);
        }

        private void WellDone()
        {
            // The attempts bar shows 1 out of the model's maximum lock count.
            GetUIComponent<IHFUIAttemptsBar>().SetAttempts(1, _Model.Stage2MaxLocks);
            _SafeDial.SuccessfulAttempt();
            _TextBox.ChangeText(_Data2.WellDoneText, _Data2.TextChangeTime);
            // The same total delay is used again before the state ends.
            new TimedCallback(_Data2.TextChangeTime + _Data2.WaitTextTime + TimeSpan.FromSeconds(_Model.Stage2HoldSeconds), () =>
            {
                EndState = true;
            }, Callbacks);
        }


        protected override void OnExit()
        {
            base.OnExit();
            TimedCallbackManager.CancelGroup(Callbacks, false);
        }
    }
}
