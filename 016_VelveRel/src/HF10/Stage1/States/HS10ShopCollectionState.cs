/*
 * Runs the timed collecting round. On entry it reads tuning from HF10Model, starts the UI timer,
 * activates every clothes item and sends the shopkeeper away. The shopkeeper then cycles through
 * callbacks in the CALLBACKS group: OnDistracted schedules his return after a random delay, and
 * OnAlert keeps him idle for a random time before distracting him again. Tapping an item while he
 * is alert gets the player caught and starts the alarm; otherwise the item pays cash. The state
 * ends when the timer runs out, when all items are collected, or two seconds after a catch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Common.Helper;
using Core.Interfaces.Core.Audio;
using Core.Interfaces.Heist.UI.Gold;
using Core.Interfaces.Heist.UI.Timer;
using HeistCore.Interfaces.Alarm;
using HeistCore.Interfaces.WinDisplay;
using HeistCore.States;
using HF10.Scenes;
using HF10.Stage1.Interfaces;
using Kraken.Core;
using Kraken.Core.Events;
using Kraken.Core.Layout;
using OpenTK;

namespace HF10.Stage1.States
{
	public sealed class HS10ShopCollectionState : HeistState, IClothesListener, IShopKeeperListener, IHFUITimerCompleteListener
	{
		private const string CALLBACKS = "ShopCollect_Callbacks";

		/// <summary>
		/// Seeded from the tick count, so durations differ between runs.
		/// </summary>
		private readonly Random _DurationsRandom = new Random(Environment.TickCount);
		
		private HF10Model _Model;
		private HF10Scene1 _Scene;
		private IHFUICashMeter _CashMeter;
		private IHFUITimer _Timer;
		private List<IClothes> _Collectibles;
		private IValueCreator _ValueCreator;
		private IShopKeeper _ShopKeeper;
		private IAlarm _Alarm;
		private ISoundEffect _CollectSfx;

		public HS10ShopCollectionState()
			: base("HS10ShopCollectionState")
		{
		}

		protected override void OnEnter()
		{
			base.OnEnter();

			_Model = GetModel<HF10Model>();
			_Scene = GetScene<HF10Scene1>();

			_CashMeter = GetUIComponent<IHFUICashMeter>();
			_Timer = GetUIComponent<IHFUITimer>();
			_Timer.SetTotalTime(TimeSpan.FromSeconds(_Model.TimerSeconds));
			_Timer.RegisterListener(this);

			_Collectibles = _Scene.GetAll<IClothes>().ToList();

			_ValueCreator = _Scene.Get<IValueCreator>();
			_Alarm = _Scene.Get<IAlarm>();
			_CollectSfx = _Scene.Get<ISoundEffect>("HF10CollectionSfx");

			_ShopKeeper = _Scene.Get<IShopKeeper>();
			_ShopKeeper.RegisterListener(this);
			foreach (var clothe in _Collectibles)
			{
				clothe.SetMinHitBox(new Vector2(_Model.MinHitBoxWidth, _Model.MinHitBoxHeight));
				clothe.RegisterListener(this);
				clothe.SetActive(true);
			}

			_ShopKeeper.Distract();

			_Timer.Start();
		}


		/// <summary>
		/// Picks a uniform random value between the smallest and largest entries of range, whatever
		/// their order. For {3, 1} and a NextDouble of 0.25 it gives 1 + 2 × 0.25 = 1.5. A single
		/// entry returns that entry, and the array must hold at least one.
		/// </summary>
		private float GetDuration(float[] range)
		{
			var percentage = _DurationsRandom.NextDouble();
			var minDuration = float.MaxValue;
			var maxDuration = float.MinValue;
			foreach (var value in range)
			{
				if (value < minDuration)
				{
					minDuration = value;
				}

				if (value > maxDuration)
				{
					maxDuration = value;
				}
			}

			var amount = (maxDuration - minDuration) * (float)percentage;

			return minDuration + amount;
		}

		public void Collected(IClothes clothes)
		{
			// Caught: pending shopkeeper callbacks are cancelled first so that he is not
			// distracted or sent back in the middle of the catch.
			if (_ShopKeeper.IsAlert())
			{
				TimedCallbackManager.CancelGroup(CALLBACKS, false);
				foreach (var collectible in _Collectibles)
				{
					collectible.SetActive(false);
					collectible.DeregisterListener (this);
				}
				_ShopKeeper.Catch();
				_Timer.Stop();
				_Alarm.Start();

				// This end callback is not in the CALLBACKS group, so the group cancels in this
				// state leave it alone.
				var callback = new TimedCallback(TimeSpan.FromSeconds(2), () => { EndState = true; }, null, TimedCallback.CallbackLevel.Game);
				return;
			}

			clothes.Collect();
			_Model.ItemCollected();
			_CollectSfx.Play();
			_CashMeter.ChangeCash(_Model.CashPerClothes, TimeSpan.FromSeconds(.2));
			_ValueCreator.Create(_Model.CashPerClothes, clothes.HitBox.Center(), LayoutOrders.GetZValue("HF10WinValue"));

			// The model's ClothesCollected flag, checked after ItemCollected has counted this
			// item, decides whether the round is finished.
			if (!_Model.ClothesCollected)
			{
				return;
			}

			_Timer.Stop();
			var timerCallback = new TimedCallback(TimeSpan.FromSeconds(.2),
				() => { EndState = true; }, CALLBACKS, TimedCallback.CallbackLevel.Game);
		}

		public void OnAlert()
		{
			// The same random timeout sets both how long he idles and when Distract is called
			// again.
			var timeout = GetDuration(_Model.AlertRange);
			_ShopKeeper.Idle(timeout);

			var timerCallback = new TimedCallback(TimeSpan.FromSeconds(timeout),
				() => { _ShopKeeper.Distract(); }, CALLBACKS, TimedCallback.CallbackLevel.Game);
		}

		public void OnDistracted()
		{
			// Two random draws: how long he stays away, and the peek duration passed to Return.
			var timerCallback = new TimedCallback(TimeSpan.FromSeconds(GetDuration(_Model.DistractedRange)),
				() => { _ShopKeeper.Return(GetDuration(_Model.PeekRange)); }, CALLBACKS, TimedCallback.CallbackLevel.Game);
		}

		public void TimerCompleted(TimeSpan endTime)
		{
			// Cancelling first stops a queued shopkeeper step from running after time is up.
			TimedCallbackManager.CancelGroup(CALLBACKS, false);

			foreach (var collectible in _Collectibles)
			{
				collectible.SetActive(false);
				collectible.DeregisterListener(this);
			}

			EndState = true;
		}

		protected override void OnExit()
		{
			base.OnExit();
			// The group is cancelled again here because some paths, such as the all-collected one,
			// end the state with callbacks still queued.
			TimedCallbackManager.CancelGroup(CALLBACKS, false);
			GetScene<HF10Scene1>().Get<ISoundEffect>("HF10BackgroundMusic").Stop();
			_Alarm.Stop();
			_Timer.DeregisterListener(this);
			_ShopKeeper.DeregisterListener(this);
		}
	}
}
