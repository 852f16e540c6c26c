/*
 * Requests the two Storm windows, a reel screen and a top screen, sized for desktop or for an
 * OGAPI cabinet, then initialises the graphics manager. In desktop mode an optional DesignBuild
 * INI flag shrinks both windows for a design view. In OGAPI mode the window sizes come from the
 * screen resolutions the platform reports. Other modes request no windows.
 */
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics;
using Kraken.Core.Platform;
using OpenTK;
using System.Collections.Generic;

namespace Kraken.Core.SlotTemplate.Layouts
{
    public class StormLayout : WindowLayout
    {
        public override void GenerateWindows(GameCore.GameMode currentGameMode)
        {
            object designBuildINI = DataManager.GetINIValue("DesignBuild");
            bool designBuild = false;
            if (designBuildINI != null)
            {
                // bool.Parse accepts only "true" or "false", ignoring case, and throws
                // FormatException for anything else; a missing key leaves the flag false.
                designBuild = bool.Parse((string)designBuildINI);
            }

            // Branches on GameCore.CurrentGameMode rather than on the currentGameMode argument.
            if (GameCore.CurrentGameMode == GameCore.GameMode.DESKTOP)
            {
                int[] screenDimensions = {1920, 1080};
                int[] topScreenCanvasDims = {1920, 1080};
                // With a design build, 1920x1080 becomes (int)(1920 * 0.484) = 929 by (int)(1080 *
                // 0.484) = 522, because the cast truncates.
                float designSF = designBuild == true ? 0.484f : 1.0f;

                GraphicsManager.RequestWindow(new GraphicsManager.WindowRequest(0, 0, 0,
                    screenDimensions[0], screenDimensions[1], (int) (topScreenCanvasDims[0] * designSF),
                    (int) (topScreenCanvasDims[1] * designSF), "ReelScreen", 0, 0,
                    WindowInstance.WindowMode.WINDOWED_FULL_SCREEN, true, true));
                GraphicsManager.RequestWindow(new GraphicsManager.WindowRequest(0, 0,
                    (int) (screenDimensions[1] * designSF), screenDimensions[0], screenDimensions[1],
                    (int) (screenDimensions[0] * designSF), (int) (screenDimensions[1] * designSF), "TopScreen", 0,
                    screenDimensions[1],
                    WindowInstance.WindowMode.WINDOWED_FULL_SCREEN, true, true));
            }
            else if(GameCore.CurrentGameMode == GameCore.GameMode.OGAPI)
            {
                // The list must hold at least two entries; index 0 sizes the top screen and index
                // 1 the reel screen.
                List<Vector2> screenDims = PalGateway.ActivePal.GetScreenResolutions();
                int[] screenOneDims = {(int)screenDims[0].X, (int)screenDims[0].Y};
                int[] screenTwoDims = {(int)screenDims[1].X, (int)screenDims[1].Y};
                
                GraphicsManager.RequestWindow(new GraphicsManager.WindowRequest(0, 0, 0,
                    1920, 1080, screenTwoDims[0],
                    screenTwoDims[1], "Reelscreen", 0, 1080,
                    WindowInstance.WindowMode.WINDOWED_FULL_SCREEN, true, false));
                GraphicsManager.RequestWindow(new GraphicsManager.WindowRequest(0, -screenOneDims[0],
                    -screenOneDims[1], 1920, 1080, screenOneDims[0],
                        screenOneDims[1], "Topscreen", 0, 0,
                    WindowInstance.WindowMode.WINDOWED_FULL_SCREEN, true, true));
            }

            GraphicsManager.StaticInit();
        }

        /// <summary>
        /// A one-element array holding the default 0, and the same instance is returned on every
        /// read.
        /// </summary>
        public override int[] WindowIndexOrders { get; } = new int[1];
    }
}
