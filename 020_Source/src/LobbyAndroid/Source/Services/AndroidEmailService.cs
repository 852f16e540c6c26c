/*
 * Opens an email composer through a mailto link holding recipient, subject and body, and shows a
 * long toast when no app on the device handles the intent.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using System;

namespace LobbyAndroid.Source.Services
{
    /// <summary>
    /// Android implementation for all display messages.
    /// </summary>
    public class AndroidEmailService : Core.Interfaces.Platform.Services.IEmailService
    {
        public void SendEmail(string message, string subject, Action<bool> completeAction, string toAddress = null)
        {
            var intent = new Intent(Android.Content.Intent.ActionSendto);
            intent.SetType("message/rfc822");
            // Values are joined exactly as given and a null toAddress becomes empty, so subject Hi
            // and body Text give mailto:?subject=Hi&body=Text.
            intent.SetData(Android.Net.Uri.Parse("mailto:" + toAddress + "?subject=" + subject + "&body=" + message));

            try
            {
                (Kraken.Android.KrakenActivity.GetSingleton() as Activity).StartActivityForResult(intent, 2134);
            }
            catch (ActivityNotFoundException ex)
            {
                (Kraken.Android.KrakenActivity.GetSingleton() as Activity).RunOnUiThread(() =>
                {
                    // Toasts have to be shown on the UI thread, so the message is posted through
                    // the activity instead of being shown directly in the catch block.
                    Android.Widget.Toast.MakeText(Kraken.Android.KrakenActivity.GetSingleton() as Activity, "No email clients installed!", ToastLength.Long).Show();
                });
            }
        }
    }
}
