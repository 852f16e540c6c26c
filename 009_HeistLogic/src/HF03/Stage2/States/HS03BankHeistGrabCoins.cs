/*
 * Runs the timed coin-grabbing play of stage 2. On entry it swaps the plunger scene's background
 * music for vault music and resets the bag to Stage2TotalSwipes stages. It then registers for loot
 * and timer events, resumes the timer and starts the alarm. Each collected swipe takes its value
 * from the model, animates the cash meter, shows a floating value at the pointer and plays a drop
 * sound. Collecting all loot or the timer running out calls End, and OnExit stops the alarm and
 * deregisters both listeners.
 */
using System;
using Core.Common.Helper;
using Core.Interfaces.Core.Audio;
using Core.Interfaces.Heist.UI.Gold;
using Core.Interfaces.Heist.UI.Timer;
using HeistCore.Interfaces.Pickups;
using HeistCore.States;
using HeistCore.States.Heist;
using Kraken.Core.Layout;
using OpenTK;
using HeistCore.Interfaces.WinDisplay;
using HF03.Scenes;

namespace HF03.Stage2.States
{
    public class HS03BankHeistGrabCoins : HeistState, ILootCollectListener, IHFUITimerListener, IHFUITimerCompleteListener, IHFUITimerBaseListener
    {
        private ILootCollector _LootCollector;
        private IHFUITimer _Timer;
        private IHFUICashMeter _CashMeter;
        private HF03Model _Model;
        private IValueCreator _ValueCreator;
		private ISoundEffect _BackgroundMusic;
        private ISoundEffect _VaultMusic;
		private ISoundEffect _GoldDropSfx;
		public HS03BankHeistGrabCoins() : base("HSHF03BankHeistGrabCoins")
        {

        }

        protected override void OnEnter()
        {
            base.OnEnter();
            _Model = GetModel<HF03Model>();
	        HF03Scene1 heistScene = GetScene<HF03Scene1>();
			_BackgroundMusic = heistScene.Get<ISoundEffect>("BackgroundMusic");
			_BackgroundMusic.Stop();
            _VaultMusic = heistScene.Get<ISoundEffect>("VaultBackgroundMusic");
            _VaultMusic.Play();
            
            var scene = GetScene<HF03Scene2>();
			_GoldDropSfx = scene.Get<ISoundEffect>("GoldDropSfx");

			_LootCollector = scene.LootCollector;
            _Timer = HeistUI.Get<IHFUITimer>();
            _CashMeter = HeistUI.Get<IHFUICashMeter>();
            _CashMeter.SetCash(0, GetModel<HF03Model>().MaxWin);

            // Reset runs before MaxStage is set, so the bag restarts empty with the real-play
            // stage count rather than the tutorial one.
            _LootCollector.Reset();
            _LootCollector.MaxStage = _Model.Stage2TotalSwipes;
            _LootCollector.RegisterListener(this);
            _LootCollector.SetEnabled(true);
            _Timer.RegisterListener(this);
            _Timer.Resume();
            // LootCollected calls this through a null-conditional, so a missing value creator only
            // skips the floating value.
            _ValueCreator = scene.Get<IValueCreator>();

            scene.Alarm.Start();
        }

        #region LootCollector
        public void LootPickedUp()
        {
        }
        
        public void LootDropped()
        {
        }

        public void LootCollected(Vector2 mousePosition)
        {
            long won = _Model.Stage2SwipeCompleted();
            // Animated over 0.1 s; End later sets the meter straight to the model's total.
            _CashMeter.ChangeCash(won, TimeSpan.FromSeconds(.1f));
            _ValueCreator?.Create(won, mousePosition, LayoutOrders.GetZValue("T01BankWinValue"));
            _GoldDropSfx.Play();
        }

        public void AllLootCollected()
        {
            End();
        }
		#endregion

		#region Timer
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
            End();
        }
        private void End()
        {
            _LootCollector.SetEnabled(false);
            _Timer.Pause();
            // Sets the meter directly to the model's CurrentWin, so it ends on the exact total
            // whatever the animated changes had reached.
            _CashMeter.SetCash(_Model.CurrentWin, _Model.MaxWin);
            _BackgroundMusic.Stop();
            _VaultMusic.Stop();
            EndState = true;
        }
		#endregion

		protected override void OnExit()
        {
            base.OnExit();

            GetScene<HF03Scene2>().Alarm.Stop();
            _LootCollector.DeregisterListener(this);
            _Timer.DeregisterListener(this);
        }
    }
}
