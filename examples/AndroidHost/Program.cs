// The host's part of the app, played on the Android stand-in: what Android does for this app and no more.
// It creates MainApplication and MainActivity, runs their lifecycle (OnCreate, OnResume), and hands the
// touches typed on standard input ("tap X Y") to the game view as MotionEvents. The engine's log goes to
// standard output, as Android's log would.
using System;
using System.Globalization;
using System.IO;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Kraken.Android;
using Kraken.Core.ErrorManagement;
using LobbyAndroid;

namespace AndroidHost
{
	public static class Program
	{
		/// <param name="args">the app's assets folder, its files folder, the device's language (en-GB)</param>
		public static void Main(string[] args)
		{
			Context.HostAssetsFolder = Path.GetFullPath(args.Length > 0 ? args[0] : Context.HostAssetsFolder);
			Context.HostFilesFolder = Path.GetFullPath(args.Length > 1 ? args[1] : Context.HostFilesFolder);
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
				if (parts.Length == 3 && parts[0] == "tap" && float.TryParse(parts[1], out float x) && float.TryParse(parts[2], out float y))
				{
					KrakenActivity.GameView.DispatchTouchEvent(new MotionEvent(MotionEventActions.Down, x, y));
					KrakenActivity.GameView.DispatchTouchEvent(new MotionEvent(MotionEventActions.Up, x, y));
				}
				else if (line.Trim() == "quit")
				{
					break;
				}
			}
			activity.PerformPause();
			activity.PerformDestroy();
			// Android ends the app's process once its activity is gone
			Environment.Exit(0);
		}
	}
}
