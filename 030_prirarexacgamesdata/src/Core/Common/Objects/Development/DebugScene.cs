/*
 * Defines an empty scene named "DebugScene" that reports it cannot update and does nothing per
 * frame.
 */
namespace Core.Common.Objects.Development
{
    using global::System;
    using Kraken.Core.Layout;

    public class DebugScene : Scene
    {
        public DebugScene()
            : base("DebugScene")
        {
        }

        public override bool CanUpdate() => false;

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }
    }
}
