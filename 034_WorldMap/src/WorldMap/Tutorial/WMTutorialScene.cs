/*
 * An empty layout scene that hosts the tutorial objects on top of the world map.
 */
using Kraken.Core.Layout;

namespace WorldMap.Tutorial
{
    public class WMTutorialScene : Scene
    {
        public WMTutorialScene() : base("WorldMapTutorialScene", true, false)
        { }

        public override void Update(System.TimeSpan timeSinceLastUpdate)
        { }
    }
}
