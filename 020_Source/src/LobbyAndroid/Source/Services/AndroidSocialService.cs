/*
 * Shares plain text into Twitter, Facebook or WhatsApp with an ACTION_SEND intent restricted to
 * that app's package. Twitter and Facebook first look up the package through the package manager,
 * while WhatsApp sets its package name directly. When the app can't be found or can't take the
 * intent, a long toast is posted to the UI thread and completeAction, if given, receives false.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using Kraken.Android;
using Kraken.Core.Platform;
using System;

namespace LobbyAndroid.Source.Services
{
    public class AndroidSocialService : Core.Interfaces.Platform.Services.ISocialService
    {
        public void SendTweet(string message, Action<bool> completeAction)
        {
            // A text/plain ACTION_SEND intent with the message as EXTRA_TEXT, the form that
            // sharing targets accept.
            var intent = new Intent(Android.Content.Intent.ActionSend);
            intent.PutExtra(Android.Content.Intent.ExtraText, message);
            intent.SetType("text/plain");

            try
            {
                // GetPackageInfo throws NameNotFoundException when the package isn't installed,
                // which jumps to the first catch before any activity is started.
                var appInfo = (KrakenActivity.GetSingleton() as Context).PackageManager.GetPackageInfo("com.twitter.android", Android.Content.PM.PackageInfoFlags.Activities);
                // Pinning the package sends the intent straight to that app instead of showing a
                // chooser.
                intent.SetPackage(appInfo.PackageName);
                (KrakenActivity.GetSingleton() as Activity).StartActivityForResult(intent, 4984);
            }
            catch (Android.Content.PM.PackageManager.NameNotFoundException ex)
            {
                (KrakenActivity.GetSingleton() as Activity).RunOnUiThread(() =>
                {
                    Android.Widget.Toast.MakeText(KrakenActivity.GetSingleton() as Activity, "Twitter not installed!", ToastLength.Long).Show();
                });

                // The callback is optional; a null one is skipped.
                if (completeAction != null)
                    completeAction(false);
            }
            catch (ActivityNotFoundException ex)
            {
                (KrakenActivity.GetSingleton() as Activity).RunOnUiThread(() =>
                {
                    // Reached when the package exists but no activity in it accepts the intent;
                    // the outcome matches the missing-package case.
                    Android.Widget.Toast.MakeText(KrakenActivity.GetSingleton() as Activity, "Twitter not installed!", ToastLength.Long).Show();
                });

                if (completeAction != null)
                    completeAction(false);
            }
        }

        public void PostToFacebook(string message, Action<bool> completeAction)
        {
            var intent = new Intent(Android.Content.Intent.ActionSend);
            intent.PutExtra(Android.Content.Intent.ExtraText, message);
            intent.SetType("text/plain");

            try
            {
                // Same lookup as SendTweet, here for the Facebook package; failures are handled
                // the same way with their own toast text.
                var appInfo = (KrakenActivity.GetSingleton() as Context).PackageManager.GetPackageInfo("com.facebook.katana", Android.Content.PM.PackageInfoFlags.Activities);
                intent.SetPackage(appInfo.PackageName);
                (KrakenActivity.GetSingleton() as Activity).StartActivityForResult(intent, 8753);
            }
            catch (Android.Content.PM.PackageManager.NameNotFoundException ex)
            {
                (KrakenActivity.GetSingleton() as Activity).RunOnUiThread(() =>
                {
                    Android.Widget.Toast.MakeText(KrakenActivity.GetSingleton() as Activity, "Facebook not installed!", ToastLength.Long).Show();
                });

                if (completeAction != null)
                    completeAction(false);
            }
            catch (ActivityNotFoundException ex)
            {
                (KrakenActivity.GetSingleton() as Activity).RunOnUiThread(() =>
                {
                    Android.Widget.Toast.MakeText(KrakenActivity.GetSingleton() as Activity, "Facebook not installed!", ToastLength.Long).Show();
                });

                if (completeAction != null)
                    completeAction(false);
            }
        }

        public void ShareToWhatsapp(string message, Action<bool> completeAction)
        {
            Intent sendIntent = new Intent();
            sendIntent.SetAction(Intent.ActionSend);
            sendIntent.PutExtra(Intent.ExtraText, message);
            sendIntent.SetType("text/plain");
            // The package is set without a lookup, so a missing WhatsApp surfaces from
            // StartActivityForResult as ActivityNotFoundException, handled by the second catch.
            sendIntent.SetPackage("com.whatsapp");
            try
            {
                (KrakenActivity.GetSingleton() as Activity).StartActivityForResult(sendIntent, 4325);
            }
            catch (Android.Content.PM.PackageManager.NameNotFoundException ex)
            {
                (KrakenActivity.GetSingleton() as Activity).RunOnUiThread(() =>
                {
                    Android.Widget.Toast.MakeText(KrakenActivity.GetSingleton() as Activity, "Whatsapp not installed!", ToastLength.Long).Show();
                });

                if (completeAction != null)
                    completeAction(false);
            }
            catch (ActivityNotFoundException ex)
            {
                (KrakenActivity.GetSingleton() as Activity).RunOnUiThread(() =>
                {
                    Android.Widget.Toast.MakeText(KrakenActivity.GetSingleton() as Activity, "Whatsapp not installed!", ToastLength.Long).Show();
                });

                if (completeAction != null)
                    completeAction(false);
            }
        }
    }
}
