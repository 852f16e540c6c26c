/*
 * Holds a gamble state that starts OFF and can be set directly or stepped through in a cycle.
 */
namespace Kraken.Core.SlotTemplate.Controllers
{
	public class GambleStateController : Object
	{
		private GambleState _GambleState;

		public GambleStateController()
		{
			_GambleState = GambleState.OFF;
		}

		public GambleState GetGambleState()
		{
			return _GambleState;
		}

		public void SetGambleState(GambleState newState)
		{
			_GambleState = newState;
		}

		/// <summary>
		/// Steps OFF, ON, OVER_VALUE and wraps back to OFF; TOTAL serves as the count for the
		/// modulo.
		/// </summary>
		public GambleState GotoNextGambleState()
		{
			var state = (int)_GambleState;
			state++;
			state %= (int)GambleState.TOTAL;
			SetGambleState((GambleState)state);
			return _GambleState;
		}

	    public override void Dispose()
	    {
	        _Disposed = true;
	    }

        public enum GambleState
        {
            OFF,
            ON,
            OVER_VALUE,
            TOTAL
        }
    }
}
