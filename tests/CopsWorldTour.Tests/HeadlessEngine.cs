using System;
using System.IO;
using System.Runtime.CompilerServices;
using Kraken.Core;
using Kraken.Core.Assets;
using Kraken.Core.Events;
using Kraken.Core.Graphics;
using Kraken.Core.Layout;

namespace CopsWorldTour.Tests
{
	/// <summary>
	/// The engine started headless for the tests that build scenes: the Android layer's system types, its texture store,
	/// and a window for the sprites, once for the test run whichever test comes first
	/// </summary>
	public static class HeadlessEngine
	{
		public static void Start()
		{
			RuntimeHelpers.RunClassConstructor(typeof(Kraken.Android.SystemTypes).TypeHandle);
			if (GraphicsManager.GetWindow(0) != null)
				return;
			TextureManager.StaticInit();
			GraphicsManager.RequestWindow(new GraphicsManager.WindowRequest(null, 1920, 1080, 1920, 1080));
			GraphicsManager.StaticInit();
		}

		/// <summary>
		/// The mouse's input events, which the engine's input manager defines as it starts, for the tests whose objects listen to them
		/// </summary>
		public static void DefineInputEvents()
		{
			foreach (var input in new[] { Defined.Input.MousePressed, Defined.Input.MouseMoved, Defined.Input.MouseReleased })
				if (!EventsService.IsEventRegistered(input)) EventsService.DefineEvent(input);
		}

		/// <summary>
		/// Loads packs the build made (Assets/Content), each named as its path there without the extension ("Graphics/Fonts",
		/// "XML/XHF04"), under its file's name
		/// </summary>
		public static void LoadPacks(params string[] packs)
		{
			foreach (string pack in packs)
				AssetPack.LoadAssetPack(File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "Assets", "Content", pack + ".pack")), Path.GetFileName(pack));
		}

		/// <summary>
		/// The build's layout orders (Z_Orders), read once for the test run whichever test comes first (a second read throws)
		/// </summary>
		public static void LoadLayoutOrders()
		{
			if (LayoutIo.IsXMLNodeRegistered("Z_Orders"))
				return;
			((MemoryIo)(SystemTypes.IOInstance ??= new MemoryIo())).Files["Z_Orders.xml"] = File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "Assets", "Content", "XML", "Z_Orders.xml"));
			LayoutOrders.Init("", "Z_Orders");
		}
	}
}
