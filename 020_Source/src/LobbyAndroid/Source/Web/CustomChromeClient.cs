/*
 * WebView chrome client that keeps the game view it was given and passes console messages
 * unchanged to the base implementation.
 */
using Android.Graphics;
using Android.Webkit;
using Android.Runtime;
using Android.Content;
using Android.App;
using Android.Widget;
using Android.OS;
using Android.Views;
using Android.Net;

namespace LobbyAndroid.Source.Web
{
    class CustomChromeClient : WebChromeClient
    {
        private readonly View _GameView;

        public CustomChromeClient(View gameView)
        {
            _GameView = gameView;
        }

        /// <summary>
        /// Returning the base result keeps the default console handling.
        /// </summary>
        public override bool OnConsoleMessage(ConsoleMessage consoleMessage)
        {
            return base.OnConsoleMessage(consoleMessage);
        }
    }
}
