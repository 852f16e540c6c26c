// Stands in for the Adjust analytics SDK binding (Com.Adjust.Sdk): nothing is sent; Adjust keeps the
// config it was started with, whether the app is in front, and the events tracked (in TrackedEvents),
// each printed on a line of its own, as Adjust's log would show it.
using System.Collections.Generic;
using Android.Content;

namespace Com.Adjust.Sdk
{
	public static class Adjust
	{
		/// <summary>The events tracked so far, in order.</summary>
		public static readonly List<AdjustEvent> TrackedEvents = new List<AdjustEvent>();

		public static AdjustConfig Config { get; private set; }
		public static bool Resumed { get; private set; }

		public static void OnCreate(AdjustConfig config)
		{
			Config = config;
		}

		public static void OnResume()
		{
			Resumed = true;
		}

		public static void OnPause()
		{
			Resumed = false;
		}

		public static void TrackEvent(AdjustEvent adjustEvent)
		{
			TrackedEvents.Add(adjustEvent);
			// Printed whatever log level the config sets, even Supress, which silences the SDK's
			// log.
			System.Console.WriteLine("adjust: event " + adjustEvent.EventToken
				+ (adjustEvent.Revenue.HasValue ? " revenue " + adjustEvent.Revenue.Value.ToString(System.Globalization.CultureInfo.InvariantCulture) + " " + adjustEvent.Currency : "")
				+ (adjustEvent.OrderId != null ? " order " + adjustEvent.OrderId : ""));
		}
	}

	public class AdjustConfig
	{
		/// <summary>
		/// The context is ignored in this stub; the SDK's config keeps it.
		/// </summary>
		public AdjustConfig(Context context, string appToken, string environment)
		{
			AppToken = appToken;
			Environment = environment;
		}

		public string AppToken { get; }
		public string Environment { get; }
		public LogLevel LogLevel { get; private set; }
		public bool SendInBackground { get; private set; }
		/// <summary>
		/// These listeners are stored but never called here, unlike the SDK, which reports tracking
		/// results to them.
		/// </summary>
		public IOnEventTrackingFailedListener EventTrackingFailedListener { get; private set; }
		public IOnEventTrackingSucceededListener EventTrackingSucceededListener { get; private set; }
		public IOnSessionTrackingFailedListener SessionTrackingFailedListener { get; private set; }
		public IOnSessionTrackingSucceededListener SessionTrackingSucceededListener { get; private set; }

		public void SetLogLevel(LogLevel logLevel)
		{
			LogLevel = logLevel;
		}

		public void SetSendInBackground(bool sendInBackground)
		{
			SendInBackground = sendInBackground;
		}

		public void SetOnEventTrackingFailedListener(IOnEventTrackingFailedListener listener)
		{
			EventTrackingFailedListener = listener;
		}

		public void SetOnEventTrackingSucceededListener(IOnEventTrackingSucceededListener listener)
		{
			EventTrackingSucceededListener = listener;
		}

		public void SetOnSessionTrackingFailedListener(IOnSessionTrackingFailedListener listener)
		{
			SessionTrackingFailedListener = listener;
		}

		public void SetOnSessionTrackingSucceededListener(IOnSessionTrackingSucceededListener listener)
		{
			SessionTrackingSucceededListener = listener;
		}
	}

	public enum LogLevel
	{
		Debug,
		Supress
	}

	public class AdjustEvent
	{
		public AdjustEvent(string eventToken)
		{
			EventToken = eventToken;
		}

		public string EventToken { get; }
		public double? Revenue { get; private set; }
		public string Currency { get; private set; }
		public string OrderId { get; private set; }

		public void SetRevenue(double revenue, string currency)
		{
			Revenue = revenue;
			Currency = currency;
		}

		public void SetOrderId(string orderId)
		{
			OrderId = orderId;
		}
	}
}
