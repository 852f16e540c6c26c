/*
 * Base game state for a pie-style gamble, in which the player adjusts the amount, spins an arrow,
 * saves or collects. OnEnter builds the scene through the subclass factory, starts it with the
 * active winnings bank, and wires six button handlers to either press or release events; OnExit
 * removes that same set. Win or loss is decided by the subclass through GetShouldWin before the
 * spin starts. The scene reports the result through OnSpinComplete, which sets _AnimState. Update
 * then moves timed steps through READY, FLASHING_WINNINGS, LOST, FLASHING_SAVED or
 * FLASHING_COLLECT, and finally PREEXIT and EXITING, and the last step hands control to the next
 * game state.
 */
using System;
using Kraken.Core.Events;
using Kraken.Core.GameLogic.States;
using Kraken.Core.Input;
using Kraken.Core.Platform;

namespace Kraken.Core.GameLogic.Gambles
{
	public abstract class PieGambleState : GameState
	{
		#region ENUMS

		public enum AnimState
		{
			READY,
			FLASHING_WINNINGS,
			FLASHING_COLLECT,
			FLASHING_SAVED,
			LOST,
			PREEXIT,
			EXITING,
			WAITINGFOREXIT
		}

		public enum ButtonType
		{
			PRESS,
			RELEASE
		}
		#endregion
		#region static

		public static readonly EventHandle OnGambleEnter = new EventHandle("PieGamble_OnGambleEnter");
		public static readonly EventHandle OnGambleSpin = new EventHandle("PieGamble_OnGambleSpin");
		public static readonly EventHandle OnGambleWin = new EventHandle("PieGamble_OnGambleWin");
		public static readonly EventHandle OnGambleLose = new EventHandle("PieGamble_OnGambleLose");
		public static readonly EventHandle OnGambleCollect = new EventHandle("PieGamble_OnGambleCollect");
		public static readonly EventHandle OnGambleSwap = new EventHandle("PieGamble_OnGambleSwap");
		public static readonly EventHandle OnGambleSave = new EventHandle("PieGamble_OnGambleSave");
		public static readonly EventHandle OnGambleExit = new EventHandle("PieGamble_OnGambleExit");
		/// <summary>
		/// Seconds spent flashing after a win, after collecting, and after showing a saved amount.
		/// </summary>
		private const float FLASH_WINNINGS_DURATION = 0.8f;
			#endregion

		/// <summary>
		/// Assigned in OnEnter, so every handler and Update assume OnEnter has run first.
		/// </summary>
		protected PieGambleScene _Scene;
		/// <summary>
		/// Counts winning spins only; SpunOnce reads it in the LOST step.
		/// </summary>
		private int _SpinCount;
		private AnimState _AnimState;
		/// <summary>
		/// Counts down every Update, and a timed step advances once it goes below zero.
		/// </summary>
		private TimeSpan _StateAdvanceTimer;
		private TimeSpan _TimeoutDuration;
		/// <summary>
		/// Counts up only while in READY; a _TimeoutDuration of zero disables auto-collect.
		/// </summary>
		private TimeSpan _TimeoutTimer;
		private readonly ButtonType _ButtonType;

		private bool SpunOnce
		{
			get { return _SpinCount > 0; }
		}

		protected PieGambleState(string name, TimeSpan timoutAfter, ButtonType type = ButtonType.RELEASE) : base(name)
		{
			_TimeoutDuration = timoutAfter;
			_ButtonType = type;

			// Runs for each instance constructed, and Dispose undefines the same eight handles.
			EventsService.DefineEvent(OnGambleSpin, EventsService.EventType.GAME);
			EventsService.DefineEvent(OnGambleWin, EventsService.EventType.GAME);
			EventsService.DefineEvent(OnGambleLose, EventsService.EventType.GAME);
			EventsService.DefineEvent(OnGambleEnter, EventsService.EventType.GAME);
			EventsService.DefineEvent(OnGambleExit, EventsService.EventType.GAME);
			EventsService.DefineEvent(OnGambleCollect, EventsService.EventType.GAME);
			EventsService.DefineEvent(OnGambleSwap, EventsService.EventType.GAME);
			EventsService.DefineEvent(OnGambleSave, EventsService.EventType.GAME);
		}

		protected override void OnEnter()
		{
			_Scene = CreateGambleScene();
			EventsService.TriggerEvent(PieGambleState.OnGambleEnter, null);
			_Scene.Visible = true;
			// Takes the active winnings bank with true; the same call is compared against the
			// saved amount in the LOST step.
			_Scene.StartGamble(PalGateway.ActivePal.GetWinningsBank(true));
			UpdateButtons();
			_SpinCount = 0;
			_AnimState = AnimState.READY;
			_Scene.OnSpinComplete += OnSpinComplete;
			ResetTimeout();
			// Handlers are attached to press or release according to _ButtonType, and OnExit must
			// detach from the same event kind.
			switch (_ButtonType)
			{
				case ButtonType.PRESS:
					_Scene.PlusButton.OnPress += OnPlus;
					_Scene.NegativeButton.OnPress += OnMinus;
					_Scene.GambleButton.OnPress += OnGamble;
					_Scene.CollectButton.OnPress += OnCollect;
					_Scene.SaveButton.OnPress += OnSave;
					_Scene.SwapButton.OnPress += OnSwap;
					break;
				case ButtonType.RELEASE:
					_Scene.PlusButton.OnRelease += OnPlus;
					_Scene.NegativeButton.OnRelease += OnMinus;
					_Scene.GambleButton.OnRelease += OnGamble;
					_Scene.CollectButton.OnRelease += OnCollect;
					_Scene.SaveButton.OnRelease += OnSave;
					_Scene.SwapButton.OnRelease += OnSwap;
					break;
			}
			_Scene.GambleButton.State = Button.ButtonState.FLASHING;
		}

		protected abstract PieGambleScene CreateGambleScene();


		protected virtual void ResetTimeout()
		{
			_TimeoutTimer = TimeSpan.Zero;
		}

		protected override void OnExit()
		{
			EventsService.TriggerEvent(OnGambleExit, null);

			if (_Scene != null && !_Scene.IsDisposed())
			{
				_Scene.Visible = false;
				_Scene.OnSpinComplete -= OnSpinComplete;

				switch (_ButtonType)
				{
					case ButtonType.PRESS:
						_Scene.PlusButton.OnPress -= OnPlus;
						_Scene.NegativeButton.OnPress -= OnMinus;
						_Scene.GambleButton.OnPress -= OnGamble;
						_Scene.CollectButton.OnPress -= OnCollect;
						_Scene.SaveButton.OnPress -= OnSave;
						_Scene.SwapButton.OnPress -= OnSwap;
						break;
					case ButtonType.RELEASE:
						_Scene.PlusButton.OnRelease -= OnPlus;
						_Scene.NegativeButton.OnRelease -= OnMinus;
						_Scene.GambleButton.OnRelease -= OnGamble;
						_Scene.CollectButton.OnRelease -= OnCollect;
						_Scene.SaveButton.OnRelease -= OnSave;
						_Scene.SwapButton.OnRelease -= OnSwap;
						break;
				}
			}
		}

		/// <summary>
		/// Ignores unlit buttons, so the scene controls whether the amount can still rise via
		/// UpdateButtons and CanPressPlus.
		/// </summary>
		public virtual void OnPlus(ClickableObject button)
		{
			if (!((Button)button).Lit)
			{
				return;
			}

			_Scene.SetButtonState(_Scene.CollectButton, Button.ButtonState.ON);
			_Scene.SetButtonState(_Scene.SaveButton, Button.ButtonState.ON);
			_Scene.SetButtonState(_Scene.GambleButton, Button.ButtonState.FLASHING);

			ResetTimeout();
			_Scene.IncreaseGamble();
			UpdateButtons();
		}

		public virtual void OnMinus(ClickableObject button)
		{
			if (!((Button)button).Lit)
			{
				return;
			}

			_Scene.SetButtonState(_Scene.CollectButton, Button.ButtonState.ON);
			_Scene.SetButtonState(_Scene.SaveButton, Button.ButtonState.ON);
			_Scene.SetButtonState(_Scene.GambleButton, Button.ButtonState.FLASHING);

			ResetTimeout();
			_Scene.DecreaseGamble();
			UpdateButtons();
		}

		/// <summary>
		/// Acts only while the gamble button is FLASHING; every path below sets it OFF, so repeat
		/// presses during a spin are ignored until UpdateButtons flashes it again.
		/// </summary>
		public virtual void OnGamble(ClickableObject button)
		{
			if (((Button)button).State != Button.ButtonState.FLASHING)
			{
				return;
			}

			_Scene.EnableButtons(false);
			_Scene.SetButtonState(_Scene.CollectButton, Button.ButtonState.OFF);
			_Scene.SetButtonState(_Scene.SaveButton, Button.ButtonState.OFF);
			_Scene.SetButtonState(_Scene.GambleButton, Button.ButtonState.OFF);

			// The outcome is fixed here from the current stake and gamble amount, and SpinArrow
			// only animates toward it.
			bool winnnnnn = GetShouldWin(_Scene.GetCurrentStake(), _Scene.GetCurrentGambleAmount());
			_Scene.SpinArrow(winnnnnn);
			ResetTimeout();
			_Scene.PlusButton.State = Button.ButtonState.OFF;
			_Scene.NegativeButton.State = Button.ButtonState.OFF;
			_Scene.GambleButton.State = Button.ButtonState.OFF;
			_Scene.CollectButton.State = Button.ButtonState.OFF;
			_Scene.SaveButton.State = Button.ButtonState.OFF;
		}
		protected abstract bool GetShouldWin(Currency staked, Currency gambleTo);

		public virtual void OnSave(ClickableObject button)
		{
			if (!((Button)button).Lit)
			{
				return;
			}

			_Scene.SetButtonState(_Scene.SaveButton, Button.ButtonState.FLASHING);

			ResetTimeout();

			EventsService.TriggerEvent(OnGambleSave, null);
			// When SaveMoney returns false, the gamble ends through LOST. The timer is set to zero
			// so that the next Update subtracts a positive frame time, drops below zero and runs
			// the LOST branch at once.
			if (!_Scene.SaveMoney())
			{
				ResetTimeout();
				_Scene.SetButtonState(_Scene.CollectButton, Button.ButtonState.OFF);
				_Scene.SetButtonState(_Scene.GambleButton, Button.ButtonState.OFF);
				_Scene.EnableButtons(false);
				_StateAdvanceTimer = TimeSpan.Zero;
				_AnimState = AnimState.LOST;
				EventsService.TriggerEvent(PieGambleState.OnGambleCollect, null);
			}
			else
			{
				UpdateButtons();
			}
		}

		public virtual void OnSwap(ClickableObject button)
		{
			ResetTimeout();
			// The timeout is reset even during a spin, but the colour swap itself waits until the
			// arrow stops.
			if (_Scene.IsSpinning)
			{
				return;
			}

			EventsService.TriggerEvent(OnGambleSwap, null);
			_Scene.SwapColours();
		}

		/// <summary>
		/// A null argument means a lost spin (see OnSpinComplete), and casting null gives a null
		/// button. With a real button the collect flashes for 0.8 s, then PREEXIT adds 0.8 s, so
		/// exit starts after about 1.6 s. On a loss it shows zero collected plus the saved amount,
		/// then spends 1.2 s in LOST.
		/// </summary>
		public virtual void OnCollect(ClickableObject obj)
		{
			var button = (Button)obj;
			if (button != null && !button.Lit)
			{
				return;
			}

			ResetTimeout();
			_Scene.SetButtonState(_Scene.SaveButton, Button.ButtonState.OFF);
			_Scene.SetButtonState(_Scene.GambleButton, Button.ButtonState.OFF);
			_Scene.EnableButtons(false);
			if (button != null)
			{
				_Scene.SetButtonState(_Scene.CollectButton, Button.ButtonState.FLASHING);
				_AnimState = AnimState.FLASHING_COLLECT;
				_StateAdvanceTimer = TimeSpan.FromSeconds(FLASH_WINNINGS_DURATION);
				_Scene.SetStakeAndSaved((Currency)0);
			}
			else
			{
				_Scene.SetCollected((Currency)0, true);
				_Scene.SetButtonState(_Scene.CollectButton, Button.ButtonState.OFF);
				_Scene.SetCollected(_Scene.GetSaveAmount(), false);
				_StateAdvanceTimer = TimeSpan.FromSeconds(1.2f);
				_AnimState = AnimState.LOST;
			}
			EventsService.TriggerEvent(OnGambleCollect, null);
		}

		public virtual bool ReadyToExit()
		{
			return true;
		}

		/// <summary>
		/// The timer is decremented before the switch, so a step that set it to zero advances on
		/// this frame.
		/// </summary>
		public override void Update(TimeSpan timeSinceUpdate)
		{
			_StateAdvanceTimer -= timeSinceUpdate;
			base.Update(timeSinceUpdate);
			switch (_AnimState)
			{
				case AnimState.READY:
					_TimeoutTimer += timeSinceUpdate;
					// For example, with a 30 s timeout, 30 s in READY without any button resetting
					// the timer triggers an automatic collect through the collect button.
					if (_TimeoutDuration.Ticks > 0 && _TimeoutTimer > _TimeoutDuration)
					{
						OnCollect(_Scene.CollectButton);
					}

					break;
				case AnimState.FLASHING_WINNINGS:
					if (_StateAdvanceTimer.Ticks < 0)
					{
						_AnimState = AnimState.READY;
					}
					break;
				case AnimState.FLASHING_SAVED:
					if (_StateAdvanceTimer.Ticks < 0)
					{
						_AnimState = AnimState.PREEXIT;
						_Scene.SetButtonState(_Scene.SaveButton, Button.ButtonState.OFF);
						_StateAdvanceTimer = TimeSpan.FromMilliseconds(400);
					}
					break;
				case AnimState.FLASHING_COLLECT:
					if (_StateAdvanceTimer.Ticks < 0)
					{
						_AnimState = AnimState.PREEXIT;
						_Scene.SetButtonState(_Scene.CollectButton, Button.ButtonState.OFF);
						_StateAdvanceTimer = TimeSpan.FromMilliseconds(800);
					}
					break;
				case AnimState.LOST:
					if (_StateAdvanceTimer.Ticks < 0)
					{
						var saved = _Scene.GetSaveAmount();
						if (saved > (Currency)0)
						{
							// If the whole winnings bank was saved before any winning spin, the
							// collect button flashes as well.
							if (saved == PalGateway.ActivePal.GetWinningsBank(true) && !SpunOnce)
							{
								_Scene.SetButtonState(_Scene.CollectButton, Button.ButtonState.FLASHING);
							}
							_Scene.SetButtonState(_Scene.SaveButton, Button.ButtonState.FLASHING);
							_AnimState = AnimState.FLASHING_SAVED;
							_Scene.SetCollected(saved, false);
							OnSaveEnd(saved);
							_StateAdvanceTimer = TimeSpan.FromSeconds(FLASH_WINNINGS_DURATION);
						}
						else
						{
							_AnimState = AnimState.PREEXIT;
							_StateAdvanceTimer = TimeSpan.FromMilliseconds(800);
						}
					}
					break;
				case AnimState.PREEXIT:
					if (_StateAdvanceTimer.Ticks < 0)
					{
						OnPreExitComplete();
						_AnimState = AnimState.EXITING;
					}
					break;
				// Waits as long as ReadyToExit returns false. WAITINGFOREXIT has no case, so the
				// next state is set only once.
				case AnimState.EXITING:
					if (ReadyToExit())
					{
						this.SetNextGameState(GetNextGameState());
						_AnimState = AnimState.WAITINGFOREXIT;
					}
					break;
			}
		}

		/// <summary>
		/// Plus and minus follow the scene's limits, and collect, save and gamble are always
		/// re-enabled, with gamble flashing.
		/// </summary>
		public virtual void UpdateButtons()
		{

			_Scene.PlusButton.State = _Scene.CanPressPlus() ? Button.ButtonState.ON : Button.ButtonState.OFF;
			_Scene.NegativeButton.State = _Scene.CanPressMinus() ? Button.ButtonState.ON : Button.ButtonState.OFF;
			_Scene.CollectButton.State = Button.ButtonState.ON;
			_Scene.SaveButton.State = Button.ButtonState.ON;
			_Scene.GambleButton.State = Button.ButtonState.FLASHING;
		}

		public virtual void OnSaveEnd(Currency saveAmount)
		{

		}

		/// <summary>
		/// A win below the scene's max win returns to READY after flashing. Reaching the max ends
		/// the gamble through PREEXIT and raises the collect event. A loss is routed through
		/// OnCollect(null). OnGambleSpin is raised last in every case, carrying wasWin.
		/// </summary>
		public virtual void OnSpinComplete(bool wasWin, Currency totalGambleWinnings)
		{
			if (wasWin)
			{
				_SpinCount++;
				if (totalGambleWinnings < _Scene.GetMaxWin())
				{
					_AnimState = AnimState.FLASHING_WINNINGS;
					_StateAdvanceTimer = TimeSpan.FromSeconds(FLASH_WINNINGS_DURATION);
					ResetTimeout();
					UpdateButtons();
				}
				else
				{
					_AnimState = AnimState.PREEXIT;
					_StateAdvanceTimer = TimeSpan.FromMilliseconds(800);
					EventsService.TriggerEvent(OnGambleCollect, null);
				}
				_Scene.EnableButtons(true);
				EventsService.TriggerEvent(OnGambleWin, null);
			}
			else
			{
				OnCollect(null);
				EventsService.TriggerEvent(OnGambleLose, null);
			}

			EventsService.TriggerEvent(OnGambleSpin, wasWin);
		}

		public virtual void OnPreExitComplete()
		{
		}

		public override void Dispose()
		{
			EventsService.UnDefineEvent(OnGambleSpin);
			EventsService.UnDefineEvent(OnGambleWin);
			EventsService.UnDefineEvent(OnGambleLose);
			EventsService.UnDefineEvent(OnGambleEnter);
			EventsService.UnDefineEvent(OnGambleExit);
			EventsService.UnDefineEvent(OnGambleCollect);
			EventsService.UnDefineEvent(OnGambleSwap);
			EventsService.UnDefineEvent(OnGambleSave);
			base.Dispose();
		}
	}
}
