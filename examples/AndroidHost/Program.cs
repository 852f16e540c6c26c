// The host's part of the app, played on the Android stand-in: what Android does for this app and no more.
// It installs the app (its package name from its manifest), creates MainApplication and MainActivity, runs
// their lifecycle (OnCreate, OnResume), and hands the touches typed on standard input ("tap X Y", or "down", "move" and "up X Y" for drags and holds) to the game
// view as MotionEvents. "screen" prints what the game shows, "page METHOD VALUE" plays the slot page's part
// (a call of the [JavascriptInterface] method of the object the app added to its web view, as the page's
// EventListener.js makes it), "dialog N" presses button N of the alert dialog shown, "install PACKAGE" installs
// that app on the device (its share intents then find it). The engine's log goes
// to standard output, as Android's log would.
using System;
using System.Globalization;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Webkit;
using Kraken.Android;
using Kraken.Core.ErrorManagement;
using LobbyAndroid;

namespace AndroidHost
{
	public static class Program
	{
		/// <summary>The touches each touch command makes</summary>
		private static readonly Dictionary<string, MotionEventActions[]> Touches = new Dictionary<string, MotionEventActions[]>
		{
			["tap"] = new[] { MotionEventActions.Down, MotionEventActions.Up },
			["down"] = new[] { MotionEventActions.Down },
			["move"] = new[] { MotionEventActions.Move },
			["up"] = new[] { MotionEventActions.Up }
		};

		/// <param name="args">the app's assets folder, its files folder, the device's language (en-GB)</param>
		public static void Main(string[] args)
		{
			Context.HostAssetsFolder = Path.GetFullPath(args.Length > 0 ? args[0] : Context.HostAssetsFolder);
			Context.HostFilesFolder = Path.GetFullPath(args.Length > 1 ? args[1] : Context.HostFilesFolder);
			Context.HostPackageName = XDocument.Load(Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml")).Root.Attribute("package").Value;
			CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = new CultureInfo(args.Length > 2 ? args[2] : "en-GB");
			Logger.HookLogEvent((type, message) => Console.WriteLine($"[{type}] {message}"));

			var application = new MainApplication(IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
			application.OnCreate();
			var activity = new MainActivity();
			activity.PerformCreate(null);
			activity.PerformResume();

			string line;
			while ((line = Console.ReadLine()) != null)
			{
				string[] parts = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
				if (parts.Length == 0)
					continue;
				if (parts.Length == 3 && Touches.TryGetValue(parts[0], out MotionEventActions[] actions)
					&& float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float x)
					&& float.TryParse(parts[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float y))
				{
					foreach (MotionEventActions action in actions)
						KrakenActivity.GameView.DispatchTouchEvent(new MotionEvent(action, x, y));
				}
				else if (parts[0] == "screen")
				{
					Console.WriteLine(Screen.Describe());
				}
				else if (parts[0] == "page" && parts.Length >= 2)
				{
					CallPage(activity, parts[1], string.Join(" ", parts.Skip(2)));
				}
				else if (parts[0] == "dialog" && parts.Length == 2 && int.TryParse(parts[1], out int number))
				{
					AlertDialog dialog = AlertDialog.ShownDialogs.LastOrDefault(d => d.IsShowing);
					if (dialog == null || number < 1 || number > dialog.ButtonTexts.Count)
						Console.WriteLine("dialog: no dialog with a button " + number + " is shown");
					else
						dialog.Click(number);
				}
				else if (parts[0] == "install" && parts.Length == 2)
				{
					activity.PackageManager.InstalledPackages.Add(parts[1]);
				}
				else if (parts[0] == "quit")
				{
					break;
				}
				else
				{
					Console.WriteLine("commands: tap|down|move|up X Y, screen, page METHOD VALUE, dialog N, install PACKAGE, quit");
				}
			}
			activity.PerformPause();
			activity.PerformDestroy();
			// Android ends the app's process once its activity is gone
			Environment.Exit(0);
		}

		/// <summary>The page calls a [JavascriptInterface] method of an object the app added to its web view</summary>
		private static void CallPage(Activity activity, string method, string value)
		{
			var webView = activity.FindViewById<WebView>(LobbyAndroid.Resource.Id.webView);
			foreach (KeyValuePair<string, Java.Lang.Object> added in webView.JavascriptInterfaces)
			{
				MethodInfo call = added.Value.GetType().GetMethods()
					.FirstOrDefault(m => m.Name == method && m.GetCustomAttribute<JavascriptInterfaceAttribute>() != null && m.GetParameters().Length == 1);
				if (call == null)
					continue;
				Console.WriteLine("page: " + added.Key + "." + method + "(" + value + ")");
				call.Invoke(added.Value, new object[] { value });
				return;
			}
			Console.WriteLine("page: the web view has no [JavascriptInterface] method " + method + "(value)");
		}
	}
}
