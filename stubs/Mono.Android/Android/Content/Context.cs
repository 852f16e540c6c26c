// Stands in for Mono.Android's Android.Content.Context: the app's package name, assets, files dir,
// package manager and system services, and the activities started from it (recorded in StartedIntents and
// printed, a line each, as what Android would show; one that names a package not installed finds no activity).
using System;
using System.Collections.Generic;
using System.IO;
using Android.Content.PM;
using Android.Content.Res;

namespace Android.Content
{
	public class Context : Java.Lang.Object
	{
		public const string ClipboardService = "clipboard";

		/// <summary>Host setting: the folder the app's assets are read from.</summary>
		public static string HostAssetsFolder = Path.Combine(AppContext.BaseDirectory, "Assets");

		/// <summary>Host setting: the folder that is the app's private files dir.</summary>
		public static string HostFilesFolder = Path.Combine(AppContext.BaseDirectory, "files");

		/// <summary>Host setting: the app's package name (from its manifest on a device).</summary>
		public static string HostPackageName = "";

		/// <summary>Host setting: the screen's size in pixels (landscape, as the app asks).</summary>
		public static int HostScreenWidth = 1920;
		public static int HostScreenHeight = 1080;

		static readonly PackageManager _PackageManager = new PackageManager();
		static readonly ClipboardManager _ClipboardManager = new ClipboardManager();

		/// <summary>The intents started from this context, in order.</summary>
		public readonly List<Intent> StartedIntents = new List<Intent>();

		public string PackageName => HostPackageName;

		public PackageManager PackageManager => _PackageManager;

		public AssetManager Assets => new AssetManager(HostAssetsFolder);

		public Resources Resources => new Resources();

		public Java.IO.File FilesDir
		{
			get
			{
				Directory.CreateDirectory(HostFilesFolder);
				return new Java.IO.File(HostFilesFolder);
			}
		}

		public Java.Lang.Object GetSystemService(string name) => name == ClipboardService ? _ClipboardManager : null;

		public virtual void StartActivity(Intent intent)
		{
			ThrowIfNotInstalled(intent);
			StartedIntents.Add(intent);
			Console.WriteLine("intent: " + intent);
		}

		/// <summary>Android finds no activity for an intent that names a package that isn't installed</summary>
		protected void ThrowIfNotInstalled(Intent intent)
		{
			if (intent.Package != null && !PackageManager.InstalledPackages.Contains(intent.Package))
				throw new ActivityNotFoundException();
		}
	}
}
