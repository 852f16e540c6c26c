/*
 * Base for layouts that request their windows for a game mode and report an ordering of window
 * indices.
 */
using Kraken.Core.GameLogic;

namespace Kraken.Core.SlotTemplate.Layouts
{
    public abstract class WindowLayout : Object
    {
        public abstract void GenerateWindows(GameCore.GameMode currentGameMode);
        public abstract int[] WindowIndexOrders { get; }

        public override void Dispose()
        {
            _Disposed = true;
        }
    }
}
