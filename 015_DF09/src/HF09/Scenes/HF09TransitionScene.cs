/*
 * Named scene with no per-frame logic of its own; Update does nothing.
 */
using System;
using Kraken.Core.Layout;

namespace HF09.Scenes
{
    public class HF09TransitionScene : Scene
    {
        public HF09TransitionScene() : base("HF09TransitionScene")
        { }

        public override void Update(TimeSpan timeSinceLastUpdate)
        { }
    }
}
