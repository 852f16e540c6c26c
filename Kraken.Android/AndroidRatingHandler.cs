using System;
using Kraken.Core.Platform;
using Kraken.Core.Platform.Rating;

namespace Kraken.Android
{
	/// <summary>
	/// The engine's rating on Android (RatingManager): rating the app opens its page in the Play store. The app counts
	/// its launches and events and prompts through its own rating service, so the engine's counters are left alone here
	/// </summary>
	internal sealed class AndroidRatingHandler : RatingHandler
	{
		internal override void Init(RatingSettings settings)
		{
		}

		internal override void RateApp()
		{
			PalGateway.ActivePal.OpenUrlInExternalBrowser(new Uri("market://details?id=" + KrakenActivity.GetSingleton().PackageName));
		}

		internal override void IncrementLaunches(bool canShowPopup)
		{
		}

		internal override void IncrementEvents()
		{
		}

		internal override void ResetProgress()
		{
		}

		public override void Dispose()
		{
			_Disposed = true;
		}
	}
}
