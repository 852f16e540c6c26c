/*
 * Runs the timed door-smashing stage. On entry it starts the heist timer from the model's
 * duration, zeroes the progress bar, shows scene 2 and arms the smash doors with the required
 * smash count. Each door hit advances the progress bar. Once the doors are smashed, the state
 * marks stage 1 complete, pauses the timer and opens the doors. When the doors have opened, scene
 * 1 is hidden and the UI switches to the stage 2 configuration, whose callback ends the state.
 * Running out of time ends the state through the same HeistComplete path.
 */
using Core.Interfaces.Heist.UI.Timer;
using Core.Interfaces.Heist.UI.ProgressBar;
using HeistCore.States;
using System;
using HF07.Scenes;
using HF07.Stage1.Interfaces;
using OpenTK;

namespace HF07.Stage1.States
{
    public class HS07SmashDoors : HeistState, ISmashDoorsListener, IHFUITimerListener
    {
        private ISmashDoors _SmashDoors;
        private IHFUITimer _Timer;
        private IHFUIProgressBar _Progress;

        public HS07SmashDoors() : base(nameof(HS07SmashDoors))
        {
        }

        protected override void OnEnter()
        {
            base.OnEnter();

            // Show the timer and progress bars
            _Timer = GetUIComponent<IHFUITimer>();
            _Timer.SetTotalTime(TimeSpan.FromSeconds(GetModel<HF07Model>().HeistDuration));
            _Timer.RegisterListener(this);
            _Timer.Start();

            _Progress = GetUIComponent<IHFUIProgressBar>();
            _Progress.SetProgress(0, TimeSpan.Zero);

            GetScene<HF07Scene2>().Visible = true;

            var stage = GetScene<HF07Scene1>();
            _SmashDoors = stage.SmashDoors;
            // MaxStage is set before Start so the doors count toward the model's required number
            // of smashes.
            _SmashDoors.MaxStage = GetModel<HF07Model>().DoorSmashesRequired;
            _SmashDoors.RegisterListener(this);
            _SmashDoors.Active = true;
            _SmashDoors.Start();
        }

        protected override void OnExit()
        {
            base.OnExit();

            _SmashDoors.DeregisterListener(this);
        }

        /// <summary>
        /// Reached from the timer expiring or from the stage 2 UI configuration callback; it stops
        /// further door input and ends the state.
        /// </summary>
        private void HeistComplete()
        {
            _SmashDoors.Active = false;
            EndState = true;
        }

        public void OnDoorHit(Vector2 position)
        {
            // The bar animates for a time that shrinks as progress rises, e.g. progress 0.4 gives
            // (1 - 0.4) * 0.3 = 0.18s and progress 1 gives 0s.
            _Progress.SetProgress(_SmashDoors.Progress, TimeSpan.FromSeconds((1 - _SmashDoors.Progress) * 0.3));
        }

        public void OnDoorsSmashed(ISmashDoors doors)
        {
            GetModel<HF07Model>().Stage1Completed = true;
            // Pausing stops the countdown while the doors open and the UI switches.
            _Timer.Pause();
            _SmashDoors.OpenDoors(false);
        }

        public void OnDoorsOpened(ISmashDoors doors)
        {
            var s1 = GetScene<HF07Scene1>();
            s1.Visible = false;
            // HeistComplete is handed over as the callback, so the state ends only after the stage
            // 2 UI configuration has been applied.
            HeistUI.SetConfiguration("HF07UIConfig-Stage2", HeistComplete);
        }

        #region HFUITimerListener Functions

        public void TimerProgressed(TimeSpan currentTime, TimeSpan totalTime)
        {
        }

        public void TimeAdded(TimeSpan timeAdded)
        {
        }

        public void TimeExtended(TimeSpan timeExtended)
        {
        }

        public void TimerCompleted(TimeSpan endTime)
        {
            HeistComplete();
        }

        #endregion
    }
}
