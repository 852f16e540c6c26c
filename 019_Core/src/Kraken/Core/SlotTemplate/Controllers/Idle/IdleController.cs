/*
 * Tracks player inactivity while the game is in the state whose Category equals
 * GameConstants.IdleStateName, and reports it through EventsService events. Init must run to hook
 * the game-state, button-panel and mouse events, and Dispose unhooks them. Entering the idle game
 * state or pressing input leads to a countdown that Update advances each frame. When the countdown
 * runs out, IdleStarted fires, then IdleIntervalReached fires every IntervalTime with the idle
 * time so far. Input during idle gives a soft exit, leaving the game state gives a hard exit, and
 * both reset the timers.
 */
using System;
using Kraken.Core.Events;
using Kraken.Core.Events;
using Kraken.Core.GameLogic;
using Kraken.Core.SlotTemplate.Constants;
using Kraken.Core.SlotTemplate.Events;
using Kraken.Core.SlotTemplate.States.DefaultStates;
using GameState = Kraken.Core.Events.Defined.GameLogic.GameState;

namespace Kraken.Core.SlotTemplate.Controllers.Idle
{
	public class IdleController : GameObject
	{
		private enum IdleStates
		{
			DISABLED,
			AWAITING_IDLE_GAME_STATE,
			IDLE_ENTERED, 
			BEGIN_COUNT_DOWN,
			COUNTING_DOWN,
			IDLE
		}

		public TimeSpan IntervalTime { get; private set; }
		public bool Active { get; set; }
		
		private IdleStates _State = IdleStates.AWAITING_IDLE_GAME_STATE;
		private TimeSpan _TimeLeftTilStart;
		/// <summary>
		/// The initial delay is used only for the first countdown, and this value refills it after
		/// every reset: initialDelay 30s and durationBeforeStarts 10s give 30s first, then 10s.
		/// </summary>
		private readonly TimeSpan _ResetTime;
		private TimeSpan _TimeLeftTilInterval;
		private TimeSpan _TotalTime;

		public IdleController(TimeSpan initialDelay, TimeSpan durationBeforeStarts, TimeSpan intervalTime) : base(true, false)
		{
			_TimeLeftTilStart = initialDelay;
			_ResetTime = durationBeforeStarts;
			IntervalTime = intervalTime;
			_TimeLeftTilInterval = IntervalTime;

			Active = true;
		}

		public void Init()
		{
			// Hook up all relevant events that enable the start of an idle
			EventsService.HookEvent(GameState.StateBegin, StateEntered);
			EventsService.HookEvent(GameState.StateEnd, StateExited);
			EventsService.HookEvent(DefinedTemplateEvents.ButtonPanelEvents.ButtonPanelPressed, ButtonPressed);
			EventsService.HookEvent( Defined.Input.MousePressed, MousePressed);
		}

		private void StateEntered(object data)
		{
			var state = data as BaseState;
			// Skips null data, data that is not a BaseState, and any state whose Category differs
			// from the idle name; comparing with != true turns the null case into a skip.
			if (state?.Category.Equals(GameConstants.IdleStateName) != true)
				return;
			SetIdleState(IdleStates.IDLE_ENTERED);
			
			
			// Able to create triggers that any object can hook to in their own code
			EventsService.TriggerEvent(DefinedTemplateEvents.IdleEvents.IdleStateEntered);

		}

		private void StateExited(object data)
		{
			var state = data as BaseState;
			if (state?.Category.Equals(GameConstants.IdleStateName) != true)
				return;

			// The old state is kept because SetIdleState returns early for
			// AWAITING_IDLE_GAME_STATE and does no exit work, so the reset and hard exit happen
			// here instead.
			var lastState = _State;
			SetIdleState(IdleStates.AWAITING_IDLE_GAME_STATE);

			if (lastState == IdleStates.IDLE)
				ExitIdleState(true);
			else if (lastState == IdleStates.COUNTING_DOWN)
				ResetCountDown();

			EventsService.TriggerEvent(DefinedTemplateEvents.IdleEvents.IdleStateExitted);

		}
		
		
		// Called when any button is invoked
		private void ButtonPressed(object data)
		{
			SetIdleState(IdleStates.BEGIN_COUNT_DOWN);
		}
		
		private void MousePressed(object data)
		{
			SetIdleState(IdleStates.BEGIN_COUNT_DOWN);
		}

		private void SetIdleState(IdleStates newState)
		{
			var lastState = _State;

			// Once DISABLED is set, every later request maps back to DISABLED.
			if (_State == IdleStates.DISABLED)
				newState = IdleStates.DISABLED;

			// Input outside the idle game state must not start a countdown, so the controller
			// keeps waiting.
			if (newState == IdleStates.BEGIN_COUNT_DOWN && _State == IdleStates.AWAITING_IDLE_GAME_STATE)
				newState = IdleStates.AWAITING_IDLE_GAME_STATE;

			
			_State = newState;

			// Waiting and disabled states skip the transition work below, so leaving COUNTING_DOWN
			// or IDLE this way resets nothing and fires no exit event from here.
			if (_State == IdleStates.AWAITING_IDLE_GAME_STATE || _State == IdleStates.DISABLED)
				return;
			
			// Input during the countdown moves COUNTING_DOWN to BEGIN_COUNT_DOWN and refills the
			// timer with _ResetTime, so the wait starts over.
			if (lastState == IdleStates.COUNTING_DOWN && newState != IdleStates.COUNTING_DOWN)
				ResetCountDown();
			
			if (newState == IdleStates.IDLE && lastState != IdleStates.IDLE)
			{
				StartIdle();
				return;
			}

			// Input while idle moves IDLE to BEGIN_COUNT_DOWN, which fires a soft exit and starts
			// a fresh countdown.
			if (lastState == IdleStates.IDLE && newState != IdleStates.IDLE)
				ExitIdleState(false);
		}

		public override void Update(TimeSpan timeSinceLastUpdate)
		{
			//if the controller is not active return
			if (!Active)
				return;
			
			switch (_State)
			{
				//while game is not in the idle state go no further
				case IdleStates.DISABLED:
					return;

				case IdleStates.AWAITING_IDLE_GAME_STATE:
					return;

				// Both pending states switch to counting on this frame, and no time is taken off
				// until the next Update.
				case IdleStates.IDLE_ENTERED:
				case IdleStates.BEGIN_COUNT_DOWN:
					SetIdleState(IdleStates.COUNTING_DOWN);
					return;

				case IdleStates.COUNTING_DOWN:
					DecrementIdleCounter(timeSinceLastUpdate);
					return;

				case IdleStates.IDLE:
					CountDownIdleInterval(timeSinceLastUpdate);
					return;
			}
		}

		private void DecrementIdleCounter(TimeSpan timeSinceLastUpdate)
		{
			// With 0.5s left and a 0.7s frame the value drops to -0.2s and idle starts; the
			// overshoot is dropped when ResetCountDown later refills it.
			_TimeLeftTilStart -= timeSinceLastUpdate;
			if (_TimeLeftTilStart > TimeSpan.Zero)
				return;
			SetIdleState(IdleStates.IDLE);
		}

		private void StartIdle()
		{
			EventsService.TriggerEvent(DefinedTemplateEvents.IdleEvents.IdleStarted);
		}

		private void CountDownIdleInterval(TimeSpan timeSinceLastUpdate)
		{
			_TimeLeftTilInterval -= timeSinceLastUpdate;
			if (_TimeLeftTilInterval > TimeSpan.Zero)
				return;

			// The interval timer restarts at the full IntervalTime without carrying the overshoot,
			// and _TotalTime grows by whole intervals: a 5s interval gives event data of 5s, 10s,
			// 15s.
			_TimeLeftTilInterval = IntervalTime;
			_TotalTime += IntervalTime;
			EventsService.TriggerEvent(DefinedTemplateEvents.IdleEvents.IdleIntervalReached, _TotalTime);

		}


		private void ResetCountDown()
		{
			_TimeLeftTilStart = _ResetTime;
			_TimeLeftTilInterval = IntervalTime;
		}

		private void ExitIdleState(bool hardExit)
		{
			ResetCountDown();
			EventsService.TriggerEvent(hardExit ? DefinedTemplateEvents.IdleEvents.IdleHardExit : DefinedTemplateEvents.IdleEvents.IdleSoftExit);
			// Clearing _TotalTime makes the next idle period count its intervals from zero again.
			_TotalTime = TimeSpan.Zero;
		}
		
		public override void Dispose()
		{
			base.Dispose();

			// UnHook all events
			EventsService.UnHookEvent(GameState.StateBegin, StateEntered);
			EventsService.UnHookEvent(GameState.StateEnd, StateExited);
			EventsService.UnHookEvent(DefinedTemplateEvents.ButtonPanelEvents.ButtonPanelPressed, ButtonPressed);
			EventsService.UnHookEvent( Defined.Input.MousePressed, MousePressed);
		}
	}
}
