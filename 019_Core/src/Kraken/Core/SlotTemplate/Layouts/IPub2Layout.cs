/*
 * Requests a single window named "Screen" for the iPub2 layout, with a 1920x2160 size and a pair
 * of values that differs by mode (825/928 desktop, 1280/1536 SGI, 633/712 SGI simulator), then
 * initialises the graphics manager.
 */
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics;

namespace Kraken.Core.SlotTemplate.Layouts
{
    public class IPub2Layout : WindowLayout
    {
        public override void GenerateWindows(GameCore.GameMode currentGameMode)
        {
            switch (currentGameMode)
            {
            case GameCore.GameMode.DESKTOP:
                int OFFSET_DESKTOP = 825;
                int WIDTH_DESKTOP = 928;
                GraphicsManager.RequestWindow(new GraphicsManager.WindowRequest(0, 0, 0,
                    1920, 2160, OFFSET_DESKTOP, WIDTH_DESKTOP, "Screen", 0, 0,
                    WindowInstance.WindowMode.WINDOWED_FULL_SCREEN, true, false));
                break;
            case GameCore.GameMode.SGI:
                int OFFSET_SGI = 1280;
                int WIDTH_SGI = 1536;
                GraphicsManager.RequestWindow(new GraphicsManager.WindowRequest(0, 0, 0,
                    1920, 2160, OFFSET_SGI, WIDTH_SGI, "Screen", 0, 0,
                    WindowInstance.WindowMode.WINDOWED_FULL_SCREEN, true, false));
                break;
            // The simulator is the only mode here that uses WINDOWED instead of
            // WINDOWED_FULL_SCREEN.
            case GameCore.GameMode.SGI_SIM:
                int OFFSET_SGI_SIM = 633;
                int WIDTH_SGI_SIM = 712;
                GraphicsManager.RequestWindow(new GraphicsManager.WindowRequest(0, 0, 0,
                    1920, 2160, OFFSET_SGI_SIM, WIDTH_SGI_SIM, "Screen", 0, 0,
                    WindowInstance.WindowMode.WINDOWED, true, false));
                break;
            }

            // Runs for every mode, including modes matched by no case, where no window has been
            // requested.
            GraphicsManager.StaticInit();
        }

        /// <summary>
        /// Window 0 is the only entry, and a new array is built on every read.
        /// </summary>
        public override int[] WindowIndexOrders => new int[]{ 0 };
    }
}
