/*
 * Named scene with an empty Update; it does not implement IResettable, so it has no Reset.
 */
using System;
using Kraken.Core;
using Kraken.Core.Layout;

namespace HF12.Scenes
{
    public class HF12ValueCreatorScene : Scene
    {
        public HF12ValueCreatorScene() : base("HF12ValueCreatorScene")
        {
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }
    }
}
