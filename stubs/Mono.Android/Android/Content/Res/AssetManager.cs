// Stands in for Mono.Android's Android.Content.Res.AssetManager: reads the app's assets from a folder.
using System.IO;

namespace Android.Content.Res
{
	public sealed class AssetManager : Java.Lang.Object
	{
		readonly string _Folder;

		internal AssetManager(string folder)
		{
			_Folder = folder;
		}

		public Stream Open(string fileName) => File.OpenRead(Path.Combine(_Folder, fileName));
	}
}
