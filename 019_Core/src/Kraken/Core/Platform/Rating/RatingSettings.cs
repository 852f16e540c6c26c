/*
 * Options for the app-rating prompt. The id and name are fixed at construction, while the prompt
 * text, button labels and thresholds can be set and start with defaults.
 */
namespace Kraken.Core.Platform.Rating {
	public class RatingSettings {

		public int AppId { get; }
		public string AppName { get; }

		public string Message { get; set; }
		public string MessageTitle { get; set; }

		public string CancelText { get; set; }
		public string RateText { get; set; }
		public string RateLaterText { get; set; }

		public int DaysUntilPrompt { get; set; }
		public int EventsUntilPrompt { get; set; }
		public int LaunchesUntilPrompt { get; set; }

		public RatingSettings(int appId, string appName) {
			AppId = appId;
			AppName = appName;

			// The text is built once from the name, so an app named "Snake" gets the title "Rate
			// Snake"; setting Message or MessageTitle later replaces it completely.
			Message = $"If you enjoy using {AppName}, would you mind taking a moment to rate it? It won't take more than a minute. Thanks for your support!";
			MessageTitle = $"Rate {AppName}";

			CancelText = "No, Thanks";
			RateText = "Rate";
			RateLaterText = "Remind me later";

			// Default thresholds are 2 days, 10 events and 15 launches; how they combine is left
			// to the RatingHandler that receives these settings.
			DaysUntilPrompt = 2;
			EventsUntilPrompt = 10;
			LaunchesUntilPrompt = 15;
		}
	}
}
