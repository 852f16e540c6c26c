/*
 * Runs the stage 2 gear change state. On entry it resumes the shared timer and cash meter, swaps
 * scene 1 for scene 2, and arms the gearbox with the model's tap count for the current gear.
 * Finishing acceleration enables the gear change. Each gear change advances the model and either
 * loads the next tap count or, after the last gear, records the meter's cash as the final win and
 * ends. The state also ends when the car reports it has exited, or when the cash meter, which
 * starts draining once the timer runs out, reaches zero.
 */
namespace HF11.Stage2.States
{
    using System;
    using Core.Common.Helper;
    using Core.Interfaces;
    using Core.Interfaces.Heist.States;
    using Core.Interfaces.Heist.UI.Timer;
    using HeistCore.States;
    using HF11.Scenes;
    using HF11.Stage2.Interfaces;
    using HF11.UI.Interfaces;

    public class HS11GearChange : HeistState, IGearBoxListener, IF1CarListener, IHFUITimerCompleteListener, IHFUICashMeterTimerListener
    {
        private HF11Scene2 _Scene2;

        private IF1Car _Car;
        private IGearBox _GearBox;
        private HF11Model _HF11Model;

        private IHFUITimer _Timer;
        private IHFUICashMeterTimer _CashMeter;

        public HS11GearChange() : base("HSGearChange")
        {
        }

        protected override void OnEnter()
        {
            base.OnEnter();
            
            this._Timer = this.GetUIComponent<IHFUITimer>();
            this._Timer.RegisterListener(this);

            this._CashMeter = this.GetUIComponent<IHFUICashMeterTimer>();
            this._CashMeter.RegisterListener(this);

            // The timer resumes only if time remains, so a timer that ran out during stage 1 stays
            // stopped.
            if (this._Timer.CurrentTime > TimeSpan.Zero)
            {
                this._Timer.Resume();
            }

            // HF11CashMeterTimer's Resume does nothing if the meter is already playing.
            this._CashMeter.Resume();


            var hf11Scene1 = this.GetScene<HF11Scene1>();
            hf11Scene1.Visible = false;

            this._HF11Model = this.GetModel<HF11Model>();

            this._Scene2 = this.GetScene<HF11Scene2>();
            this._Scene2.Visible = true;

            this._Car = this._Scene2.Get<IF1Car>();
            this._Car.Visible = true;
            this._Car.RegisterListener(this);

            this._GearBox = this._Scene2.Get<IGearBox>();
            this._GearBox.Visible = true;
            // MaxStage is set before the listener is registered and the gearbox enabled, so the
            // first gear uses the model's current tap count.
            this._GearBox.MaxStage = this._HF11Model.Stage2GearBoxTaps();
            this._GearBox.RegisterListener(this);
            this._GearBox.SetEnabled(true);
        }

        protected override void OnExit()
        {
            base.OnExit();

            this._Timer.DeregisterListener(this);
            this._CashMeter.DeregisterListener(this);
            this._Car.DeregisterListener(this);
            this._GearBox.DeregisterListener(this);
           
            // The music collection lives in scene 1, although this state plays in scene 2.
            var musicCollection = this.GetScene<HF11Scene1>().Get<Stage1.Objects.HF11MusicCollection>();
            musicCollection.StopMusic();
        }

        public void AcceleratorInteracted(IGearBox gearbox)
        {
        }

        public void AccelerationComplete(IGearBox gearbox)
        {
            // Acceleration only unlocks the gear change; the gear index moves in
            // GearChangeTriggered.
            gearbox.SetChangeGearActive(true);
        }

        public void GearChangeTriggered(IGearBox gearbox)
        {
            // The model advances first, so Stage2FinalGear and Stage2GearBoxTaps see the next
            // gear: at index 3 with four tap entries, the index becomes 4 and the final branch
            // runs.
            this._HF11Model.GearChangeCompleted();
            gearbox.SetChangeGearActive(false);

            // In the final branch, the meter's current cash becomes the final win before the timer
            // and meter are paused.
            if (this._HF11Model.Stage2FinalGear())
            {
                // We went as far as we could... End the state...

                this._HF11Model.SetFinalWin(this._CashMeter.Cash);
                if (this._Timer.CurrentTime > TimeSpan.Zero)
                {
                    this._Timer.Pause();
                }
                this._CashMeter.Pause();
                gearbox.IncreaseGear();

                this._GearBox.SetIdle(false);
                this.EndState = true;
            }
            else
            {
                // increase the gearbox stage...
                gearbox.MaxStage = this._HF11Model.Stage2GearBoxTaps();
                // MaxStage is updated before IncreaseGear, so the new gear starts with the next
                // tap count.
                gearbox.IncreaseGear();
            }
        }

        public void OnExitted(IF1Car car)
        {
            this.End();
        }

        /// <summary>
        /// Shared ending for the car leaving and the cash running out.
        /// </summary>
        private void End()
        {
            this._GearBox.SetIdle(false);
            this.EndState = true;
        }

        /// <summary>
        /// Once the countdown runs out, the meter starts draining its cash toward zero.
        /// </summary>
        public void TimerCompleted(TimeSpan endTime)
        {
            this._CashMeter.Start();
        }

        public void CashDepleted(IHFUICashMeterTimer cashTimer)
        {
            this.End();
        }
    }
}
