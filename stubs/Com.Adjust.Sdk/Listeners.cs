// Stands in for the Adjust SDK binding's tracking listeners and the results handed to them (Com.Adjust.Sdk).
namespace Com.Adjust.Sdk
{
	public interface IOnEventTrackingFailedListener
	{
		void OnFinishedEventTrackingFailed(AdjustEventFailure p0);
	}

	public interface IOnEventTrackingSucceededListener
	{
		void OnFinishedEventTrackingSucceeded(AdjustEventSuccess p0);
	}

	public interface IOnSessionTrackingFailedListener
	{
		void OnFinishedSessionTrackingFailed(AdjustSessionFailure p0);
	}

	public interface IOnSessionTrackingSucceededListener
	{
		void OnFinishedSessionTrackingSucceeded(AdjustSessionSuccess p0);
	}

	/// <summary>
	/// Holds only Message; Adjust's also gives the event token, timestamp and retry flag.
	/// </summary>
	public class AdjustEventFailure
	{
		public string Message { get; set; }
	}

	public class AdjustEventSuccess
	{
		public string Message { get; set; }
	}

	public class AdjustSessionFailure
	{
		public string Message { get; set; }
	}

	public class AdjustSessionSuccess
	{
		public string Message { get; set; }
	}
}
