/*
 * Lazily created singleton that forwards rating calls to an optional handler. While _Handler is
 * null, which it stays until code inside the assembly sets it, every call does nothing.
 */
namespace Kraken.Core.Platform.Rating {
	public class RatingManager {

		private static RatingManager _Instance;
		public static RatingManager Instance => _Instance ?? ( _Instance = new RatingManager() );

		internal RatingHandler _Handler;

		private RatingManager() {

		}

		public void Init(RatingSettings settings) {
			_Handler?.Init(settings);
		}

		public void IncrementLaunches(bool canShowPopup) {
			_Handler?.IncrementLaunches(canShowPopup);
		}

		public void IncreaseEvents() {
			_Handler?.IncrementEvents();
		}

		public void ResetRatingValues() {
			_Handler?.ResetProgress();
		}

		public void RateApp() {
			_Handler?.RateApp();
		}

	}
}
