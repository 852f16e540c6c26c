using Kraken.Core.Layout;

namespace WorldMap.Tutorial
{
    public class WMTutorialScene : Scene
    {
        public WMTutorialScene() : base("WorldMapTutorialScene", true)
        { }

        public override void Update(System.TimeSpan timeSinceLastUpdate)
        { }
    }
}
