/*
 * Interactive tutorial step that subscribes to the stage scene's accelerate button. Each press
 * either accelerates the robber van or, once the van is far enough along, ends the step. It reuses
 * the hand and text box that TS12Stage4ButtonInfo left showing.
 */
using System;
using Core.Common.Helper;
using Core.Common.Objects.Tutorials;
using Core.Interfaces.Core.Animations;
using HeistCore.Interfaces.Tutorial.PointHand;
using HeistCore.States;
using HF12.Scenes;
using HF12.Stage4.Interfaces;
using Kraken.Core.Events;

namespace HF12.Stage4.Tutorials
{
    public class TS12Stage4ButtonInteract : TutorialState, IAccelerateButtonListener
    {
        HF12Model _Model;
        HF12TutorialData4 _TData;
        HF12TutorialScene _TutorialScene;
        HF12Scene4 _Scene;
        IPointHand _Hand;
        ITextBox _TxtBox;
        IRobberVan _RobberVan;
        IAccelerateButton _AccelerateButton;
        /// <summary>
        /// Makes the text switch to the keep-tapping message on the first press only.
        /// </summary>
        bool _PressedOnce;

        public TS12Stage4ButtonInteract() : base(nameof(TS12Stage4ButtonInteract))
        {
        }

        protected override void OnEnter()
        {
            base.OnEnter();

            _Model = GetModel<HF12Model>();
            _Scene = GetScene<HF12Scene4>();
            _TutorialScene = GetScene<HF12TutorialScene>();
            _TData = _TutorialScene.Get<HF12TutorialData4>();
            _Hand = _TutorialScene.Get<IPointHand>(nameof(HF12) + "-Stage4-PointHand-AccelerateButton");
            _TxtBox = _TutorialScene.Get<NinePatchTextBox>(nameof(HF12) + "-Stage4-Text");
            _RobberVan = _Scene.Get<IRobberVan>();
            _AccelerateButton = _Scene.Get<IAccelerateButton>();
            // The listener is registered on enter and deregistered on exit, so presses reach this
            // state only while it runs.
            _AccelerateButton.RegisterListener(this);
            _AccelerateButton.SetActive(true);
        }

        protected override void OnExit()
        {
            base.OnExit();
            _AccelerateButton.DeregisterListener(this);
        }

        public void OnAcceleratePressed(IAccelerateButton button)
        {
            if (!_PressedOnce)
            {
                _TxtBox.ChangeText(_TData.KeepTappingText, _TData.TextChangeTime);
                _PressedOnce = true;
            }

            // Distance is checked before accelerating, so the press that pushes the van past the
            // threshold does not end the step; the next press does.
            if (IsEscaped(_RobberVan))
            {
                EscapeSuccess();
            }
            else
            {
                _RobberVan.Accelerate(_Model.TutorialAcceleration, TimeSpan.FromSeconds(_Model.AccelerateDuration));
            }
        }

        bool IsEscaped(IRobberVan rb)
        {
            // The threshold is inclusive; for example, with a threshold of 0.8, a DistanceToMax of
            // exactly 0.8 counts as escaped.
            return rb.DistanceToMax >= _Model.RamSuccessThreshold;
        }

        void EscapeSuccess()
        {
            // Success stops the hand that the previous step started, freezes the van's
            // acceleration and deactivates the button, all before the state ends.
            _Hand.Stop();
            _RobberVan.IgnoreAcceleration(true);
            _AccelerateButton.SetActive(false);
            EndState = true;
        }
    }
}
