// Stands in for Mono.Android's Android.Webkit types: WebView with its settings, clients, script callback
// and the [JavascriptInterface] marker. No page is fetched or run: the web view keeps the URL it was
// told to load (and reports the load as finished to its client at once), the scripts it was asked to
// evaluate and the JavaScript interfaces added to it; each URL and script is printed, a line each.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Util;
using Android.Views;

namespace Android.Webkit
{
	public class WebView : View
	{
		public WebView(Context context) : base(context)
		{
		}

		public WebView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		public WebSettings Settings { get; } = new WebSettings();
		public string Url { get; private set; }
		public WebViewClient WebViewClient { get; private set; }
		public WebChromeClient WebChromeClient { get; private set; }

		/// <summary>The scripts passed to EvaluateJavascript, in order.</summary>
		public List<string> EvaluatedScripts { get; } = new List<string>();

		/// <summary>The objects passed to AddJavascriptInterface, by their script name.</summary>
		public Dictionary<string, Java.Lang.Object> JavascriptInterfaces { get; } = new Dictionary<string, Java.Lang.Object>();

		public virtual void LoadUrl(string url)
		{
			Url = url;
			Console.WriteLine("webview: load " + url);
			WebViewClient?.OnPageFinished(this, url);
		}

		public virtual void EvaluateJavascript(string script, IValueCallback resultCallback)
		{
			EvaluatedScripts.Add(script);
			Console.WriteLine("webview: script " + script);
		}

		public virtual void AddJavascriptInterface(Java.Lang.Object obj, string name)
		{
			JavascriptInterfaces[name] = obj;
		}

		public virtual void SetWebViewClient(WebViewClient client)
		{
			WebViewClient = client;
		}

		public virtual void SetWebChromeClient(WebChromeClient client)
		{
			WebChromeClient = client;
		}
	}

	public class WebSettings : Java.Lang.Object
	{
		internal WebSettings()
		{
		}

		public bool JavaScriptEnabled { get; set; }
		public bool AllowFileAccess { get; set; } = true;
		public bool DomStorageEnabled { get; set; }
		public bool DatabaseEnabled { get; set; }
		public string DatabasePath { get; set; }
		public bool AppCacheEnabled { get; private set; }
		public string AppCachePath { get; private set; }
		public long AppCacheMaxSize { get; private set; }

		public void SetAppCacheEnabled(bool flag)
		{
			AppCacheEnabled = flag;
		}

		public void SetAppCachePath(string appCachePath)
		{
			AppCachePath = appCachePath;
		}

		public void SetAppCacheMaxSize(long appCacheMaxSize)
		{
			AppCacheMaxSize = appCacheMaxSize;
		}
	}

	public class WebViewClient : Java.Lang.Object
	{
		public virtual void OnPageFinished(WebView view, string url)
		{
		}
	}

	public class WebChromeClient : Java.Lang.Object
	{
		public virtual bool OnConsoleMessage(ConsoleMessage consoleMessage) => false;
	}

	/// <summary>A message the page wrote to its console; no members are called.</summary>
	public class ConsoleMessage : Java.Lang.Object
	{
	}

	public interface IValueCallback
	{
		void OnReceiveValue(Java.Lang.Object value);
	}

	[AttributeUsage(AttributeTargets.Method)]
	public sealed class JavascriptInterfaceAttribute : Attribute
	{
	}
}
