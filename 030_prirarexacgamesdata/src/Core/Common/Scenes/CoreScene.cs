/*
 * A scene loaded from a named XML layout through the base constructor, whose per-frame Update does
 * nothing.
 */
using Kraken.Core.Layout;

namespace Core.Common.Scenes
{
    public sealed class CoreScene : Scene
    {
        public CoreScene(string xmlReferenceName, bool visible = true, bool verify = false) : base(xmlReferenceName, visible, verify)
        {
        }
        public override void Update(System.TimeSpan timeSinceLastUpdate)
        {
        }
    }
}
