/*
 * WebView client that, after each page finishes loading, runs a stored JavaScript string in that
 * page and hands the result to a given callback.
 */
using Android.App;
using Android.Widget;
using Android.OS;
using Android.Webkit;
using Android.Graphics;
using Kraken.Core.Events;
using Android.Views;
using Kraken.Core.Graphics;

namespace LobbyAndroid.Source.Web
{
    public class CustomWebClient : WebViewClient
    {
        private readonly View       _GameView;
        private readonly string     _EventListener;
        private readonly JavascriptCallback _Callback;

        public CustomWebClient(View gameView, string eventListener, JavascriptCallback callback)
        {
            _GameView           = gameView;
            _EventListener      = eventListener;
            _Callback = callback;
        }

        public override void OnPageFinished(WebView view, string url)
        {
            // Base handling runs first, then the script is evaluated against the loaded page.
            base.OnPageFinished(view, url);

            // _EventListener is evaluated as script source, and its result reaches _Callback
            // asynchronously.
            view.EvaluateJavascript(_EventListener, _Callback);
        }
    }
}
