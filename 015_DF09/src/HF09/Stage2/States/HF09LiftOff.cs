/*
 * Runs the timed helicopter stage. On entry it switches the UI configuration and hides scene 1 in
 * favour of scene 2. It starts a countdown using the model's duration and sets up the helicopter
 * with the model's press count and the statue. Timer updates start the alarm near the end. Timer
 * completion fails the stage, stops the music, drains the cash and ends the state. Helicopter taps
 * drive the progress bar, and completion pauses the timer, stops the alarm and sends the
 * helicopter off. The state ends when it has flown off.
 */
using System;
using Core.Common.Attributes.Heist;
using Core.Common.Helper;
using Core.Interfaces.Core.Audio;
using Core.Interfaces.Heist.UI.Gold;
using Core.Interfaces.Heist.UI.ProgressBar;
using Core.Interfaces.Heist.UI.Timer;
using HeistCore.Data;
using HeistCore.Interfaces.Alarm;
using HeistCore.States;
using HF09.Scenes;
using Kraken.Core;
using Kraken.Core.Events;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Shaders;
using Kraken.Core.Input;
using Kraken.Core.Interfaces;
using Kraken.Core.Layout;
using OpenTK;
using Core.Common;
using HF09.Stage2.Interfaces;

namespace HF09.Stage2.States
{
	public class HF09LiftOff : HeistState, IHFUITimerListener, IHFUITimerCompleteListener, IHFUITimerBaseListener, IStage2HelicopterListener
	{
		private HF09Scene2 _Scene2;
		private IStage2Helicopter _Helicopter;
		private IStage2Statue _Statue;
	    private IHFUIProgressBar _ProgressBar;
		private IHFUICashMeter _CashMeter;
		private IHFUITimer _Timer;
		private IAlarm _Alarm;
		private HF09Model _Model;

		public HF09LiftOff() : base("HF09LiftOff")
		{
		}

		protected override void OnEnter()
		{
			base.OnEnter();

			_Model = GetModel<HF09Model>();

			HeistUI.SetConfiguration("HF09UIConfig-Stage2");

			_ProgressBar = GetUIComponent<IHFUIProgressBar>();
			_ProgressBar.Reset();
			_Timer = GetUIComponent<IHFUITimer>();
			_Timer.RegisterListener(this);
			_Timer.SetTotalTime(TimeSpan.FromSeconds(_Model.Stage2DurationSeconds));
			_Timer.Start();
			_CashMeter = GetUIComponent<IHFUICashMeter>();

			_Alarm = GetScene<HF09Scene2>().Get<IAlarm>();

			GetScene<HF09Scene1>().Visible = false;
			_Scene2 = GetScene<HF09Scene2>();
			_Scene2.Visible = true;
			_Helicopter = _Scene2.Get<IStage2Helicopter>();
			_Helicopter.RegisterListener(this);
			_Helicopter.MaxStage = _Model.Stage2HelicopterPresses;
			_Helicopter.Visible = true;
			_Statue = _Scene2.Get<IStage2Statue>();
			_Statue.Visible = true;
			// The statue is attached before vibration starts, so the rope carries it from the
			// first Update.
			_Helicopter.GrabStatue(_Statue);
			_Helicopter.SetVibrating(true);
			_Helicopter.SetEnabled(true);
		}

		protected override void OnExit()
		{
			base.OnExit();

			_Alarm.Stop();

			_Timer.DeregisterListener(this);
		}

		#region IHFUITimerCompleteListener

		public void TimerCompleted(TimeSpan endTime)
		{
			_Model.FailStage2();
			_Alarm.Stop();

			_Helicopter.SetEnabled(false);

			GetScene<HF09Scene1>().Get<ISoundEffect>("HF09BackgroundMusic").Stop();
			// Changing by minus the current cash brings the meter to zero over 0.3 s.
			_CashMeter.ChangeCash(-_CashMeter.Cash,TimeSpan.FromSeconds(0.3));
			EndState = true;
		}
		#endregion

		#region IHFUITimerListener

		public void TimerProgressed(TimeSpan currentTime, TimeSpan totalTime)
		{
			// The alarm starts once totalTime − currentTime drops below 10 s, for example 9 s on a
			// 60 s timer; the IsPlaying check keeps later ticks from calling Start again and
			// adding more tweens.
			if ((totalTime - currentTime) < TimeSpan.FromSeconds(10) && !_Alarm.IsPlaying())
			{
				_Alarm.Visible = true;
				_Alarm.Start();
			}
		}

		public void TimeAdded(TimeSpan timeAdded)
		{

		}

		public void TimeExtended(TimeSpan timeExtended)
		{

		}
		#endregion

		#region IStage2HelicopterListener

		public void OnTapped(IStage2Helicopter helicopter)
		{
			// The bar animates faster as progress grows: Progress 0.4 takes 0.18 s and Progress 1
			// is instant.
			_ProgressBar.SetProgress(helicopter.Progress, TimeSpan.FromSeconds((1 - helicopter.Progress) * 0.3));
		}

		public void OnComplete(IStage2Helicopter helicopter)
		{
			_Timer.Pause();
			_Alarm.Stop();
			_Helicopter.FlyOffScreen();
		}

		public void OnFlownOffScreen(IStage2Helicopter helicopter)
		{
			EndState = true;
		}
		#endregion
	}
}
