/*
 * Drives the app's Android services for email, web, social sharing, the clipboard, toasts and the
 * rating prompt. Each test then checks what they leave on the device side: the intents the
 * activity records as started, the texts Toast shows, and the dialogs AlertDialog shows. Toast and
 * AlertDialog keep their records statically across tests, so the tests read only the last entries
 * or compare against a count taken first.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Widget;
using Core.Resources;
using Kraken.Core;
using Kraken.Core.GameLogic;
using Kraken.Core.Platform.Rating;
using LobbyAndroid;
using LobbyAndroid.Source.Services;
using Xunit;

namespace CopsWorldTour.Tests.Android
{
	/// <summary>
	/// The services reach the device through KrakenActivity.GetSingleton(): each test makes the app's own MainActivity,
	/// which becomes that activity when constructed (the engine starts only when Android creates it, in OnCreate)
	/// </summary>
	public class AndroidServicesTests
	{
		/// <summary>
		/// xUnit makes a new instance of this class for each test, so each test gets its own
		/// activity with an empty StartedIntents list.
		/// </summary>
		private readonly MainActivity _Activity = new MainActivity();

		[Fact]
		public void SupportMailsTheSupportAddressAndPrivacyOpensThePolicyInTheBrowser()
		{
			string subject = string.Format(Strings.Support_Email_Subject, "guid-1");
			new AndroidEmailService().SendEmail("What happened", subject, null, Strings.Lannenor_Support_Email_Address);
			new AndroidWebService().OpenUrlInExternalBrowser(new Uri(Strings.Privacy_Policy_URL));

			// The intents appear in call order, so the email intent comes first. Its mailto URI
			// carries the address, then the subject and body as query fields.
			var mail = _Activity.StartedIntents[0];
			Assert.Equal(Intent.ActionSendto, mail.Action);
			Assert.Equal("mailto:" + Strings.Lannenor_Support_Email_Address + "?subject=" + subject + "&body=What happened", mail.Data.ToString());
			var web = _Activity.StartedIntents[1];
			Assert.Equal((Intent.ActionView, Strings.Privacy_Policy_URL), (web.Action, web.Data.ToString()));
		}

		[Fact]
		public void SharesGoToTheirAppsAndAMissingAppIsToldAndFails()
		{
			// Twitter is taken out and Facebook put in, so one share succeeds and two fail.
			// Facebook's entry is removed again in the finally block.
			var installed = _Activity.PackageManager.InstalledPackages;
			installed.Remove("com.twitter.android");
			installed.Add("com.facebook.katana");
			try
			{
				var social = new AndroidSocialService();
				bool? tweeted = null;
				social.PostToFacebook("Facebook share", null);
				social.SendTweet("Twitter share", success => tweeted = success);
				social.ShareToWhatsapp("Whatsapp share", null);

				// Single() holds because only the Facebook share starts an intent; the two missing
				// apps start none.
				var started = _Activity.StartedIntents.Single();
				Assert.Equal((Intent.ActionSend, "text/plain", "com.facebook.katana", "Facebook share"),
					(started.Action, started.Type, started.Package, started.GetStringExtra(Intent.ExtraText)));
				// The tweet callback receives false when Twitter is missing; the other two shares
				// were given null callbacks.
				Assert.False(tweeted);
				// TakeLast(2) is used because Toast.ShownTexts also holds toasts shown by other
				// tests.
				Assert.Equal(new[] { "Twitter not installed!", "Whatsapp not installed!" }, Toast.ShownTexts.TakeLast(2));
			}
			finally
			{
				installed.Remove("com.facebook.katana");
			}
		}

		[Fact]
		public async Task HelpCopiesThePlayerIdToTheDeviceClipboardAndToastsIt()
		{
			new AndroidClipboardService().SetText("guid-1");
			new AndroidPlatformMessageService().ShortMessage("Player ID copied");

			// A fresh service instance reads the text back, so the text must be held outside the
			// instance that set it.
			Assert.Equal("guid-1", await new AndroidClipboardService().GetTextAsync());
			Assert.Equal("Player ID copied", Toast.ShownTexts.Last());
		}

		[Fact]
		public void TheRatingPromptWaitsForItsDaysLaunchesAndEventsAndLaterCountsAgain()
		{
			// Game values are kept by DataManager over an in-memory IO, which is created only if
			// no earlier test has set one.
			SystemTypes.IOInstance ??= new MemoryIo();
			DataManager.StaticInit();
			//What earlier runs left: the first run four days ago, one launch and one event to go
			DataManager.SetGameValue("AppRateEnabled", null);
			DataManager.SetGameValue("RateStartDate", DateTime.Now.AddDays(-4).Ticks);
			DataManager.SetGameValue("RateLaunchesLeft", 1);
			DataManager.SetGameValue("RateEventsLeft", 1);
			Func<(object, object)> left = () => (DataManager.GetGameValue("RateLaunchesLeft"), DataManager.GetGameValue("RateEventsLeft"));
			// AlertDialog.ShownDialogs is static and shared, so dialogs are counted relative to
			// this starting figure.
			int dialogs = AlertDialog.ShownDialogs.Count;

			//The settings StartupInstance gives
			var rating = new AndroidRatingService();
			// Init keeps the stored start date and remaining counts rather than resetting them to
			// these settings (3 days, 50 events, 20 launches). The counts then reach 0 after a
			// single increment each.
			rating.Init(new RatingSettings(0, "Cops 'n' Robbers: World Tour")
			{
				Message = "Rate us?", RateText = "Rate", CancelText = "No", RateLaterText = "Later",
				DaysUntilPrompt = 3, EventsUntilPrompt = 50, LaunchesUntilPrompt = 20
			});

			rating.IncrementEvents();
			rating.IncrementLaunches(false);
			// Both counters went from 1 to 0 and the start date is four days back, past the 3
			// days, yet the launch passed false shows no prompt. The launch passed true below does
			// show one.
			Assert.Equal(((object)0, (object)0), left());
			Assert.Equal(dialogs, AlertDialog.ShownDialogs.Count);

			rating.IncrementLaunches(true);
			var prompt = AlertDialog.ShownDialogs.Last();
			Assert.Equal(dialogs + 1, AlertDialog.ShownDialogs.Count);
			// The prompt cannot be cancelled, so the player has to press one of its three buttons.
			Assert.Equal(("Cops 'n' Robbers: World Tour", "Rate us?", false), (prompt.Title, prompt.Message, prompt.Cancelable));
			Assert.Equal(new[] { "Rate", "No", "Later" },
				new[] { DialogButtonType.Positive, DialogButtonType.Negative, DialogButtonType.Neutral }.Select(b => prompt.ButtonTexts[b]));

			// "Later" refills the counters from the settings, 20 launches and 50 events. The one
			// event after it leaves 49, and no new prompt appears.
			prompt.Click(DialogButtonType.Neutral);
			rating.IncrementEvents();
			Assert.Equal(((object)20, (object)49), left());
			Assert.Equal(dialogs + 1, AlertDialog.ShownDialogs.Count);
		}
	}
}
