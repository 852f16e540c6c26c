/*
 * Introduces the damage meter by pointing a hand at it, showing one text, waiting, then showing a
 * second text before ending. On exit it cancels the wait, calls Skip on the shared text box and
 * stops the hand.
 */
using Core.Common.Objects.Tutorials;
using HF07.Scenes;
using HF07.Tutorials;
using HeistCore.Interfaces.Tutorial.PointHand;
using HeistCore.States;
using Kraken.Core.Events;
using Kraken.Core.Layout;
using OpenTK;
using System;
using Core.Common.Attributes.Heist;
using Core.Common.Helper;

namespace HF07.Stage1.Tutorials {
    public class TS07InfoDamageMeter : TutorialState {
        private string _Callbacks;
        private HF07TutorialScene _Scene;
        private NinePatchTextBox _TextBox;
        private IPointHand _DamageMeterPointHand;
        private HF07TutorialData _Data;
        
        public TS07InfoDamageMeter() : base(nameof(TS07InfoDamageMeter)) {}

        protected override void OnEnter() {
            base.OnEnter();
            HeistUI.SetConfiguration("HF07UIConfig-TutorialStage1");
            _Callbacks = StateName + "Callbacks";
            _Scene = GetScene<HF07TutorialScene>();
            _Data = _Scene.Get<HF07TutorialData>();
            _TextBox = _Scene.Get<NinePatchTextBox>();
            // The pointer is found by name suffix, so the scene must contain an IPointHand whose
            // name ends with DamageMeterPointHand.
            _DamageMeterPointHand = _Scene.Get<IPointHand>(s => s.Name.EndsWith("DamageMeterPointHand"));
            _DamageMeterPointHand.Visible = true;
            _DamageMeterPointHand.Start();
            _TextBox.Visible = true;
            
            
            _TextBox.ChangeText(_Data.GetDamageMeterTopText, _Data.TextChangeTime, () => {
                // These EndState checks stop the chain once the state has ended, so a finished
                // step no longer changes the shared text box.
                if (EndState) {
                    return;
                }
                new TimedCallback(_Data.WaitTextTime, () => {
                    if (EndState) {
                        return;
                    }
                    _TextBox.ChangeText(_Data.BySmashingDoorsText, _Data.TextChangeTime, () => {
                        EndState = true;
                    });
                }, _Callbacks);
            });
        }

        protected override void OnExit() {
            base.OnExit();
            // Cancelling the group first means the pending wait can no longer start the second
            // text after the state has been left.
            TimedCallbackManager.CancelGroup(_Callbacks, false);
            _TextBox.Skip();
            _DamageMeterPointHand.Stop();
        }
    }
}
