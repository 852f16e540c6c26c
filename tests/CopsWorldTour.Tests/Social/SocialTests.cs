using System.Linq;
using System.Runtime.CompilerServices;
using Android.Content;
using Kraken.Core.Platform;
using Kraken.Core.Platform.Rating;
using LobbyAndroid;
using Xunit;

namespace CopsWorldTour.Tests.Social
{
	public class SocialTests
	{
		[Fact]
		public void RateOpensTheAppsStorePageThroughTheHandlerTheAndroidLayerGivesRatingManager()
		{
			// Made first, so the intent the rating opens is recorded on it.
			var activity = new MainActivity();
			// the engine reads the Android layer's SystemTypes, and makes its platform layer, as it starts
			RuntimeHelpers.RunClassConstructor(typeof(Kraken.Android.SystemTypes).TypeHandle);
			if (PalGateway.ActivePal == null)
				PalGateway.SetPal();
			// The host package name is global, so the finally puts back the one found here.
			string package = Context.HostPackageName;
			Context.HostPackageName = "com.lannenor.copsworldtour";
			try
			{
				// the social popup's Rate button
				RatingManager.Instance.RateApp();

				// Exactly one intent must have been started.
				var store = activity.StartedIntents.Single();
				Assert.Equal((Intent.ActionView, "market://details?id=com.lannenor.copsworldtour"), (store.Action, store.Data.ToString()));
			}
			finally
			{
				Context.HostPackageName = package;
			}
		}
	}
}
