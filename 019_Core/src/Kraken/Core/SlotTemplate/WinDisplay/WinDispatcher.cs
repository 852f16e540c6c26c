/*
 * Drives the display of one win. The constructor fires WinDisplayStart at once and starts a timer
 * that fires WinDisplayStop after Duration. CancelWin stops the timer and fires the stop event
 * immediately. The Active flag keeps the stop event to at most once, whichever path reaches it
 * first. Skip and Finished raise their own events carrying an accumulated total, and WinDispatched
 * is the payload for all four events.
 */
using Kraken.Core.Events;
using System;
using Kraken.Core.GameLogic.Reels;
using Kraken.Core.GameModel.Wins;
using Kraken.Core.Platform;
using Kraken.Core.GameLogic;
using Kraken.Core.SlotTemplate.Events;

namespace Kraken.Core.SlotTemplate.WinDisplay
{
	public class WinDispatcher : GameObject
    {
		private readonly ReelSet _ReelSet;
		public TimeSpan Duration { get; }
		public bool Active { get; private set; }

		private TimedCallback _DurationCallback;
		private BaseWin _Win;

        public WinDispatcher(ReelSet reelset, BaseWin win, TimeSpan duration):base()
		{
			_ReelSet = reelset;
			Duration = duration;
			_DurationCallback = new TimedCallback(Duration, TriggerEndWinEvent);
			_Win = win;
			Active = true;
			// TriggerStartWinEvent is virtual and runs from the constructor, so an override
			// executes before a derived constructor body.
			TriggerStartWinEvent();
		}

		public override void Update(TimeSpan timeSinceLastUpdate)
		{
        }

		public void CancelWin()
		{
			// If the timer already fired, Active is false and the stop event below is not raised
			// again.
			_DurationCallback?.CancelTimer();
			_DurationCallback = null;
			OnCancelWin();
			TriggerEndWinEvent();
		}

		private void OnCancelWin()
		{
		}

		protected virtual void TriggerStartWinEvent()
		{
			EventsService.TriggerEvent(DefinedTemplateEvents.WinEvents.WinDisplayStart, new WinDispatched(_ReelSet, _Win, Duration, _Win.Value));
		}

		private void TriggerEndWinEvent()
		{
			if (!Active)
				return;
			Active = false;
			// The stop event carries a zero duration and the win's own value.
			EventsService.TriggerEvent(DefinedTemplateEvents.WinEvents.WinDisplayStop, new WinDispatched(_ReelSet, _Win, TimeSpan.Zero, _Win.Value));
        }

		public virtual void Skip(Currency accumulativeWin)
		{
			EventsService.TriggerEvent(DefinedTemplateEvents.WinEvents.WinDisplaySkipped, new WinDispatched(_ReelSet, _Win, TimeSpan.Zero, accumulativeWin));
		}

		public virtual void Finished(Currency accumulativeWin)
		{
			EventsService.TriggerEvent(DefinedTemplateEvents.WinEvents.WinDisplayFinished, new WinDispatched(_ReelSet, _Win, TimeSpan.Zero, accumulativeWin));
		}

        public override void Dispose()
		{
			base.Dispose(); ;
			// _Win is cleared, so the event methods must not be called after Dispose.
			_Win = null;
		}
	}

	/// <summary>
	/// Payload for the win display events. WinDuration is non-zero only on start. TotalWinValue is
	/// the win's own value for start and stop, and the accumulated total for skip and finished.
	/// </summary>
	public struct WinDispatched
	{
		public readonly ReelSet ReelSet;
		public readonly BaseWin Win;
		public TimeSpan WinDuration;
		public Currency TotalWinValue;
		public WinDispatched(ReelSet reelset, BaseWin win, TimeSpan duration, Currency totalWinValue)
		{
			ReelSet = reelset;
			Win = win;
			WinDuration = duration;
			TotalWinValue = totalWinValue;
		}
	}
}
