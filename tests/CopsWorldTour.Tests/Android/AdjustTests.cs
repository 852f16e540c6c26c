/*
 * Checks how AdjustServiceAndroid turns game PlayerEvents into Adjust events, which it reads back
 * from the static Adjust.TrackedEvents list. That list keeps growing across tests, so each
 * assertion looks only at the events added after the test begins.
 */
using System.Globalization;
using System.Linq;
using AdjustAnalytics.Android;
using CALLANIX.Modules.Store.Data;
using Com.Adjust.Sdk;
using Core.Data.GameEvents;
using Xunit;

namespace CopsWorldTour.Tests.Android
{
	public class AdjustTests
	{
		[Fact]
		public void APurchaseReachesAdjustWithTheRevenueReadFromTheLocalisedPriceAndKeysClaimedCountOnceEach()
		{
			// The revenue is read from a price string, and the test fixes the culture first, so
			// the result does not depend on the machine running the test.
			CultureInfo.CurrentCulture = new CultureInfo("en-GB");
			var adjust = new AdjustServiceAndroid();
			// Events from earlier tests stay in the list, so this count marks where this test's
			// own events start.
			int before = Adjust.TrackedEvents.Count;

			adjust.Process(new PlayerEvent(PlayerEvent.Type.PURCHASE_SUCCESS, new PurchaseCompletionData { LocalisedPrice = "£4.99", CurrencyCode = "GBP", PurchaseToken = "token-1" }));
			adjust.Process(new PlayerEvent(PlayerEvent.Type.KEY_CLAIMED, 3));
			adjust.Process(new PlayerEvent(PlayerEvent.Type.BUTTON_PRESS, "Store"));

			AdjustEvent[] tracked = Adjust.TrackedEvents.Skip(before).ToArray();
			// There is one purchase event plus three for the KEY_CLAIMED count of 3, while the
			// BUTTON_PRESS adds no event.
			Assert.Equal(4, tracked.Length);
			Assert.Equal(4.99, tracked[0].Revenue);
			Assert.Equal("GBP", tracked[0].Currency);
			Assert.Equal("token-1", tracked[0].OrderId);
			Assert.All(tracked.Skip(1), e => Assert.Equal(tracked[1].EventToken, e.EventToken));
			Assert.NotEqual(tracked[0].EventToken, tracked[1].EventToken);
		}

		[Fact]
		public void APriceWithThousandsOrInAnotherCulturesFormatReachesAdjustAsItsAmount()
		{
			var adjust = new AdjustServiceAndroid();

			// German formatting uses a comma as the decimal mark, yet "$1.99" must still read as
			// 1.99.
			CultureInfo.CurrentCulture = new CultureInfo("de-DE");
			adjust.Process(new PlayerEvent(PlayerEvent.Type.PURCHASE_SUCCESS, new PurchaseCompletionData { LocalisedPrice = "$1.99", CurrencyCode = "USD" }));
			Assert.Equal(1.99, Adjust.TrackedEvents.Last().Revenue);

			CultureInfo.CurrentCulture = new CultureInfo("en-GB");
			adjust.Process(new PlayerEvent(PlayerEvent.Type.PURCHASE_SUCCESS, new PurchaseCompletionData { LocalisedPrice = "£1,299.99", CurrencyCode = "GBP" }));
			Assert.Equal(1299.99, Adjust.TrackedEvents.Last().Revenue);
		}
	}
}
