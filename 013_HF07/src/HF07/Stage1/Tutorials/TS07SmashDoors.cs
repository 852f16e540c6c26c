/*
 * Runs the tutorial version of door smashing. It arms the doors with the model's tutorial smash
 * count, and a roaming tap hand moves inside the tutorial tap area to guide the player. Each hit
 * advances the progress bar and counts down two tap counters: one hides the hand and the other
 * swaps the tutorial text. When the doors are smashed, the hand is hidden, scene 2's breakable
 * containers are deactivated and the doors open. The state ends once they have opened. OnExit
 * opens the doors itself if they are still closed.
 */
using Core.Common.Helper;
using Core.Common.Objects.Tutorials;
using Core.Interfaces.Heist.UI.ProgressBar;
using HeistCore.Interfaces.Tutorial.TapHand;
using HeistCore.States;
using System;
using HF07.Scenes;
using OpenTK;
using HF07.Stage1.Interfaces;
using HF07.Tutorials;
using HF07.Stage2.Interfaces;

namespace HF07.Stage1.Tutorials
{
    public class TS07SmashDoors : TutorialState, ISmashDoorsListener
    {
        private HF07TutorialData _Data;
        private ISmashDoors _SmashDoors;
        private IRoamingTapHand _TapHand;
        private NinePatchTextBox _TextBox;
        /// <summary>
        /// Both counters start from TutorialTapDisappear and are decremented once per door hit.
        /// </summary>
        private int _TapsBeforeHandGoes;
        private int _TapsBeforeMessage;
        private IHFUIProgressBar _Progress;

        public TS07SmashDoors() : base(nameof(TS07SmashDoors))
        {
        }

        protected override void OnEnter()
        {
            base.OnEnter();

            GetScene<HF07Scene2>().Visible = true;
            _Progress = GetUIComponent<IHFUIProgressBar>();
            _Progress.SetProgress(0, TimeSpan.Zero);

            var stage = GetScene<HF07Scene1>();
            var model = GetModel<HF07Model>();
            _SmashDoors = stage.Get<ISmashDoors>();
            _SmashDoors.RegisterListener(this);
            _SmashDoors.MaxStage = model.TutorialSmashDoorCount;
            _SmashDoors.Active = true;
            _SmashDoors.Start();

            var tutorialStage = GetScene<HF07TutorialScene>();
            _Data = tutorialStage.Get<HF07TutorialData>();
            _TextBox = tutorialStage.Get<NinePatchTextBox>();
            _TapHand = tutorialStage.Get<IRoamingTapHand>(s => s.Name.EndsWith("SmashDoorsRoamingTapHand"));
            _TapHand.SetRect(tutorialStage.Data.SmashDoorsTapArea);
            _TapHand.Visible = true;
            _TapHand.Start();
            _TapsBeforeHandGoes = model.TutorialTapDisappear;
            _TapsBeforeMessage = model.TutorialTapDisappear;
        }

        protected override void OnExit()
        {
            base.OnExit();

            _TapHand.Stop();
            _SmashDoors.Active = false;
            _SmashDoors.DeregisterListener(this);

            // Leaving the state before the doors have opened still opens them, using the true flag
            // instead of the false passed after a completed smash.
            if (!_SmashDoors.Opened)
            {
                _SmashDoors.OpenDoors(true);
            }
        }

        public void OnDoorHit(Vector2 position)
        {
            _Progress.SetProgress(_SmashDoors.Progress, TimeSpan.FromSeconds((1 - _SmashDoors.Progress) * 0.3));

            // Each counter acts only when it lands exactly on 0, so it acts once, e.g. with
            // TutorialTapDisappear 5 the fifth hit hides the hand; further hits take the counter
            // negative and change nothing, and a starting value of 0 or less never triggers.
            _TapsBeforeHandGoes--;
            if (_TapsBeforeHandGoes == 0)
            {
                _TapHand.Stop();
                _TapHand.Visible = false;
            }

            _TapsBeforeMessage--;
            if (_TapsBeforeMessage == 0)
            {
                _TextBox.ChangeText(_Data.KeepSmashingText, _Data.TextChangeTime);
            }
        }

        public void OnDoorsSmashed(ISmashDoors doors)
        {
            _TapHand.Stop();
            _TapHand.Visible = false;
            // Every breakable container in scene 2 is deactivated when the tutorial doors break.
            foreach (var c in GetScene<HF07Scene2>().GetAll<IBreakableContainer>())
            {
                c.SetActive(false);
            }
            _SmashDoors.Active = false;
            _SmashDoors.OpenDoors(false);
        }

        public void OnDoorsOpened(ISmashDoors doors)
        {
            // The state ends only after the opening finishes, not when the smash count is reached.
            EndState = true;
        }
    }
}
