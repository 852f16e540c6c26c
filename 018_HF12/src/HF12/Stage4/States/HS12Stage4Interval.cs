/*
 * Waits the model's RamWaitTime in seconds by adding up frame times in Update, then ends the state
 * once; clearing _Counting keeps later updates from setting EndState again.
 */
using System;
using HeistCore.States;

namespace HF12.Stage4.States
{
	public class HS12Stage4Interval : HeistState
	{
		#region Members

		private HF12Model _Model;
		private TimeSpan _CurrentDuration;
		private TimeSpan _IntervalDuration;
		private bool _Counting;

		#endregion

		#region Properties



		#endregion

		public HS12Stage4Interval() : base("HS12Stage4Interval")
		{

		}

		protected override void OnEnter()
		{
			base.OnEnter();

			_Model = GetModel<HF12Model>();
			_IntervalDuration = TimeSpan.FromSeconds(_Model.RamWaitTime);
			_CurrentDuration = TimeSpan.Zero;
			_Counting = true;
		}

		public override void Update(TimeSpan timeSinceUpdate)
		{
			base.Update(timeSinceUpdate);
			if (!_Counting)
			{
				return;
			}

			_CurrentDuration += timeSinceUpdate;

			// Ends on the first frame where the total reaches the interval, e.g. a 2 s wait with
			// 0.75 s frames ends on the third frame.
			if (_CurrentDuration < _IntervalDuration)
			{
				return;
			}

			_Counting = false;

			EndState = true;
		}
	}
}
