// Stands in for Mono.Android's Android.Content.PM types: the package manager (answers from the list of
// installed packages it holds), package info, and the manifest enums the [Activity] attribute takes.
using System;
using System.Collections.Generic;

namespace Android.Content.PM
{
	public class PackageManager : Java.Lang.Object
	{
		internal PackageManager()
		{
		}

		/// <summary>Host setting: the package names installed on the device.</summary>
		public readonly List<string> InstalledPackages = new List<string>();

		public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
		{
			if (!InstalledPackages.Contains(packageName))
				throw new NameNotFoundException();

			return new PackageInfo { PackageName = packageName };
		}

		public class NameNotFoundException : Exception
		{
		}
	}

	public class PackageInfo : Java.Lang.Object
	{
		public string PackageName { get; set; }
	}

	[Flags]
	public enum PackageInfoFlags
	{
		Activities = 1
	}

	public enum ScreenOrientation
	{
		SensorLandscape = 6
	}

	[Flags]
	public enum ConfigChanges
	{
		KeyboardHidden = 32,
		Orientation = 128,
		ScreenSize = 1024
	}

	public enum LaunchMode
	{
		SingleTask = 2
	}
}
