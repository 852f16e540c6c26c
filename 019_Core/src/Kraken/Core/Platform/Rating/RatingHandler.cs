/*
 * Abstract contract for a platform app-rating prompt; RatingManager forwards its calls to the
 * instance in its _Handler field.
 */
using System;

namespace Kraken.Core.Platform.Rating {
	internal abstract class RatingHandler : Object {

		internal abstract void Init(RatingSettings settings);
		internal abstract void RateApp();
		internal abstract void IncrementLaunches( bool canShowPopup );
		internal abstract void IncrementEvents();
		internal abstract void ResetProgress();

	}
}
