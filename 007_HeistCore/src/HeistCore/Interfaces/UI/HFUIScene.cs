/*
 * A scene loaded from the named XML reference whose per-frame update does nothing.
 */
using Kraken.Core.Layout;
using System;

namespace HeistCore.Interfaces.UI
{
    public sealed class HFUIScene : Scene
    {
        public HFUIScene(string xmlReferenceName) : base(xmlReferenceName)
        {
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }
    }
}
