/*
 * Receives results of evaluated JavaScript from a WebView and ignores them.
 */
using Android.Webkit;
using System;

namespace LobbyAndroid.Source.Web
{
    public class JavascriptCallback : Java.Lang.Object, IValueCallback
    {
        public void OnReceiveValue(Java.Lang.Object value)
        {
        }
    }
}
