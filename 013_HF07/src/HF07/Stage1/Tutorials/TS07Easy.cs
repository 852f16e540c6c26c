/*
 * Runs a timed tutorial step: it shows the easy text, waits, shrinks the text box to zero size and
 * then ends. Leaving the state cancels any pending wait and returns the box to full size.
 */
using Core.Common.Objects.Tutorials;
using HF07.Scenes;
using HF07.Tutorials;
using HeistCore.States;
using Kraken.Core.Events;
using Core.Common.Helper;
using Kraken.Core.Layout;
using OpenTK;
using System;

namespace HF07.Stage1.Tutorials {
    public class TS07Easy : TutorialState {
        private string _Callbacks;
        private NinePatchTextBox _TextBox;
        private HF07TutorialData _Data;
        
        public TS07Easy(string name) : base(name) {}

        protected override void OnEnter() {
            base.OnEnter();
            // Naming the callback group after the state lets OnExit cancel the wait scheduled
            // below by group name.
            _Callbacks = StateName + "Callbacks";
            var tutorialScene = GetScene<HF07TutorialScene>();
            _TextBox = tutorialScene.Get<NinePatchTextBox>();
            _Data = tutorialScene.Get<HF07TutorialData>();
            
            _TextBox.ChangeText(_Data.EasyText, _Data.TextChangeTime, () => {
                new TimedCallback(_Data.WaitTextTime, () => {
                    _TextBox.ChangeSize(Vector2.Zero, _Data.TextChangeTime, () => {
                        EndState = true;
                    });
                }, _Callbacks);
            });
        }

        protected override void OnExit() {
            base.OnExit();
            TimedCallbackManager.CancelGroup(_Callbacks, false);
            // Puts the box back to full scale at once, because the chain in OnEnter may have
            // shrunk it to zero before the state ended.
            _TextBox.ChangeSize(Vector2.One, TimeSpan.Zero, null);
        }
    }
}
