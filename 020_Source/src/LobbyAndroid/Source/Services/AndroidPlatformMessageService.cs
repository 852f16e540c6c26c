/*
 * Shows messages as Android toasts, long or short. Each method posts the toast to the activity's
 * UI thread, so callers off that thread can use it, and builds it with the application context.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Widget;
using Kraken.Android;
using Kraken.Core.Platform;

namespace LobbyAndroid.Source.Services
{
    /// <summary>
    /// Android implementation for all display messages.
    /// </summary>
    public class AndroidPlatformMessageService : Core.Interfaces.Platform.Services.IPlatformMessageService
    {
        public void LongMessage(string message)
        {
            (KrakenActivity.GetSingleton() as Activity).RunOnUiThread(() =>
            {
                // ToastLength.Long here versus Short in ShortMessage is the only difference
                // between the two methods.
                Android.Widget.Toast.MakeText(Android.App.Application.Context, message, ToastLength.Long).Show();
            });
        }

        public void ShortMessage(string message)
        {
            (KrakenActivity.GetSingleton() as Activity).RunOnUiThread(() =>
            {
                Android.Widget.Toast.MakeText(Android.App.Application.Context, message, ToastLength.Short).Show();
            });
        }
    }
}
