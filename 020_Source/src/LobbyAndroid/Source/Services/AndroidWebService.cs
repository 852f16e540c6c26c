/*
 * Opens a URI by starting an ACTION_VIEW intent from the activity, so Android picks the app that
 * handles it, such as a browser for http links.
 */
using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;
using Kraken.Android;
using Kraken.Core.Platform;
using System;

namespace LobbyAndroid.Source.Services
{
    /// <summary>
    /// Android implementation for opening URLs.
    /// </summary>
    public class AndroidWebService : Core.Interfaces.Platform.Services.IWebService
    {
        public void OpenUrlInExternalBrowser(System.Uri address)
        {
            // OriginalString passes the text as the caller wrote it rather than System.Uri's
            // normalized form.
            Intent i = new Intent(Intent.ActionView,
                                   Android.Net.Uri.Parse(address.OriginalString));

            (KrakenActivity.GetSingleton() as Context).StartActivity(i);
        }
    }
}
