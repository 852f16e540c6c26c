// Stands in for Mono.Android's Java.* types (Java.Lang.Object, Java.IO.File, Java.Interop's [Export]):
// plain .NET classes, no Java VM behind them.
using System;

namespace Java.Lang
{
	/// <summary>Base of the Android objects; here only a disposable .NET object.</summary>
	public class Object : IDisposable
	{
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
		}
	}
}

namespace Java.IO
{
	/// <summary>A path on the host's disk.</summary>
	public class File : Java.Lang.Object
	{
		public File(string path)
		{
			AbsolutePath = System.IO.Path.GetFullPath(path);
		}

		public string AbsolutePath { get; }
	}
}

namespace Java.Interop
{
	/// <summary>Marks a method exported to Java; only a marker here.</summary>
	[AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor)]
	public sealed class ExportAttribute : Attribute
	{
	}
}
