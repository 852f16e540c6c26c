using System.Collections.Generic;
using Kraken.Core.Assets;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Sprites.Primitives;
using OpenTK;
using Xunit;

namespace CopsWorldTour.Tests.Engine
{
	public class GraphicsTests
	{
		/// <summary>
		/// The engine's one-pixel system textures, which the game makes as it starts and the primitives draw with
		/// </summary>
		private static void StartWithSystemTextures()
		{
			HeadlessEngine.Start();
			if (TextureManager.GetTexture("System/WhitePixel", false) == null)
				typeof(TextureManager).GetMethod("InitialiseSystemTextures", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).Invoke(null, null);
		}

		[Fact]
		public void ALineCircleOrPieCrossingARegionsEdgeIsVisibleWithinIt()
		{
			StartWithSystemTextures();
			var line = new BatchLine(0, new List<Vector2> { new Vector2(0, 100), new Vector2(200, 100) }, Colour.White, 10f);
			var circle = new Circle(0, new Vector2(100, 100), 50f, Colour.White);
			var pie = new Pie("Pie", 50f) { Position = new Vector2(100, 100) };

			// The region from 150,0, 200 wide and high: the line's right half and the circle's and pie's right edges lie in it
			Assert.True(line.VisibleWithinBounds(150, 0, 200, 200));
			Assert.True(circle.VisibleWithinBounds(130, 0, 200, 200));
			Assert.True(pie.VisibleWithinBounds(130, 0, 200, 200));
			// Nothing of them lies in the region from 400,0
			Assert.False(line.VisibleWithinBounds(400, 0, 200, 200));
			Assert.False(circle.VisibleWithinBounds(400, 0, 200, 200));
			Assert.False(pie.VisibleWithinBounds(400, 0, 200, 200));
		}
	}
}
