using System.Runtime.CompilerServices;
using Kraken.Core.Assets;
using Kraken.Core.Graphics;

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
			// Runs the Android layer's SystemTypes static constructor before anything else uses
			// the engine.
			RuntimeHelpers.RunClassConstructor(typeof(Kraken.Android.SystemTypes).TypeHandle);
			// A window means an earlier test already started the engine.
			if (GraphicsManager.GetWindow(0) != null)
				return;
			TextureManager.StaticInit();
			GraphicsManager.RequestWindow(new GraphicsManager.WindowRequest(null, 1920, 1080, 1920, 1080));
			GraphicsManager.StaticInit();
		}
	}
}
