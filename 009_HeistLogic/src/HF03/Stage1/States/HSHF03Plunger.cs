/*
 * Runs the timed plunger round. Entry sets up the plunger, timer and cash meter from the HF03
 * model and starts the timer. Plunger callbacks move the progress bar, and a full plunge fires the
 * explosion and pauses the timer. The explosion covering the screen swaps in the stage 2 scene and
 * UI, and its completion ends the state. If the timer runs out first, the model is marked as
 * failed and the state ends with no explosion.
 */
using System;
using System.Linq;
using Core.Interfaces.Core;
using Core.Interfaces.Core.Audio;
using Core.Interfaces.Heist.UI.Gold;
using Core.Interfaces.Heist.UI.ProgressBar;
using Core.Interfaces.Heist.UI.Timer;
using HeistCore;
using HeistCore.States;
using HF03.Scenes;
using HF03.Stage1.Interfaces;
using HF03.UIConfigs;
using Kraken.Core.Events;
using Object = Kraken.Core.GameLogic.GameObject;

namespace HF03.Stage1.States
{
    public class HSHF03Plunger : HeistState, IPlungeListener, IHFUITimerListener, IHFUITimerCompleteListener, IHFUITimerBaseListener, IExplosionListener
    {
        public HSHF03Plunger () : base("HSHF03Plunger")
        {
        }

        protected override void OnEnter()
        {
            base.OnEnter();

            HeistUI.SetConfiguration(new HF03UIInitial());
            _Model = GetModel<HF03Model>();
            _ProgressBar = GetUIComponent<IHFUIProgressBar>();
            _Scene = GetScene<HF03Scene1>("Plunger");
            // First throws if the scene holds no sound effect named DetonateSfx.
            _ExplosionSfx = _Scene.GetObjectsFromScene<Object>().OfType<ISoundEffect>().First(a => a.Name == "DetonateSfx");

            _Plunger = _Scene.Plunger;
            // The model's click count sets how many steps make a full plunge; Reset clears earlier
            // progress before the plunger is enabled.
            _Plunger.MaxPlungerSteps = _Model.PlungerClicks;
            _Plunger.Reset();
            _Plunger.SetEnabled(true);
            _Plunger.RegisterListener(this);

            _Explosion = _Scene.Explosion;
            _Explosion.RegisterListener(this);

            _Timer = GetUIComponent<IHFUITimer>();
            _Timer.RegisterListener(this);
   
            _CashMeter = GetUIComponent<IHFUICashMeter>();
            _CashMeter.SetCash(0,_Model.MaxWin);
            
            _Timer.SetTotalTime(TimeSpan.FromSeconds(_Model.TotalTimeSeconds));
            
            _Timer.Start();
        }

        public void PlungeProgression(float progress)
        {
            _Plunging = progress >= 1;
            const float TIME_MAX = 1f;
            const float TIME_MIN = 0.05f;
            // Animation time shrinks as progress grows: progress 0 gives 1.05 s, 0.5 gives 0.55 s
            // and 1 gives 0.05 s, so the bar moves faster near the top.
            float progressSec = TIME_MAX * (1f - progress) + TIME_MIN;
            _ProgressBar.SetProgress(progress, TimeSpan.FromSeconds(progressSec));
            if (!_Plunging)
                return;
            // Once progress reaches 1, callbacks queued under the Plunge_In group are cancelled.
            TimedCallbackManager.CancelGroup(TIMER_GROUP);
        }

        public void PlungeComplete()
        {
            // Disables further plunging, and the timer is paused so the round's clock stops while
            // the explosion plays.
            _Plunger.SetEnabled(false);
            _Explosion.Start();
            _ExplosionSfx.Play();
            _Timer.Pause();
        }
        
        public void OnExplosionCoverScreen()
        {
            // Runs while the explosion hides the screen: stage 1 shows damage, stage 2 appears,
            // the stage 2 layout and a -360 anchor offset apply, and the bar clears.
            _Scene.ShowDamage();
            GetScene<HF03Scene2>().Visible = true;
            HeistUI.SetConfiguration("HF03UIConfig-Stage2");
            _ProgressBar.Reset();
            HeistAnchor.SetResolutionOffset(-360);
        }
        
        public void OnExplosionComplete()
        {
            _Scene.Visible = false;
            End();
        }
        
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
            // Timeout path: the failure flag goes on the shared model and the music stops; First
            // throws if no BackgroundMusic sound exists.
            _Model.PlungerFailed = true;
            GetScene<HF03Scene1>().GetObjectsFromScene<Object>().OfType<ISoundEffect>()
                .First(a => a.Name == "BackgroundMusic").Stop();
            End();
        }

        private void End()
        {
            _Plunger.SetEnabled(false);
            EndState = true;
            _Timer.Pause();
        }

        protected override void OnExit()
        {
            base.OnExit();
            // Undoes the three registrations made in OnEnter.
            _Plunger.DeregisterListener(this);
            _Explosion.DeregisterListener(this);
            _Timer.DeregisterListener(this);
        }

        #region Fields

        const string TIMER_GROUP = "Plunge_In";
        bool _Plunging;
        IPlunger _Plunger;
        IExplosion _Explosion;
        IHFUIProgressBar _ProgressBar;
        IHFUITimer _Timer;
        IHFUICashMeter _CashMeter;
        ISoundEffect _ExplosionSfx;
        HF03Scene1 _Scene;
        HF03Model _Model;

        #endregion
    }
}
