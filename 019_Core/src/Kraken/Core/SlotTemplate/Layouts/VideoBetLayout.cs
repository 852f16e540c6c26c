/*
 * Requests the four VideoBet windows (reel screen, top screen, banner and button panel) and
 * initialises the graphics manager. Desktop mode uses either scaled-down staggered windows or,
 * when the DesignBuild INI flag is true, a compact design view placed with the offsets below.
 * Every other mode uses full-size fixed windows, and in VIDEOBET mode window 3 is then moved once
 * initialisation is done. The static indices set the order that WindowIndexOrders reports.
 */
using Kraken.Core.Graphics;
using OpenTK;
using Kraken.Core.GameLogic;

namespace Kraken.Core.SlotTemplate.Layouts
{
    public class VideoBetLayout : WindowLayout
    {
        /// <summary>
        /// Set from the DesignBuild INI value on each GenerateWindows call. It stays as it was if
        /// the key is absent, and bool.Parse throws on anything other than true or false.
        /// </summary>
        protected bool _DesignView = false;

        /// <summary>
        /// Desktop windows are this fraction of their full size: 1920x1080 gives (int)(1920 * 0.7)
        /// = 1344 by (int)(1080 * 0.7) = 756.
        /// </summary>
        private const float SCREEN_SCALE = 0.7f;
        /// <summary>
        /// Design-view width factor: (int)(1920 * 0.43) = 825 and (int)(1366 * 0.43) = 587.
        /// Design-view heights use fixed values instead.
        /// </summary>
        private const float DESIGN_SCALE = 0.43f;
        /// <summary>
        /// Staggers the desktop windows: the reel gets 50,50, the top screen 25,25 and the panel 75
        /// as its first position value.
        /// </summary>
        private const int WINDOW_OFFSET = 100;

        #region Desktop Positioning
        //All Layout offsets relative to 1920x2160:
        private const int SCREEN_OFFSET = 925;

        //Banner Screen Offsets:
        private const int BANNER_WIDTH = 1920;
        private const int BANNER_HEIGHT = 834;
        private const int BANNER_OFFSET = 0;
        private const int BANNER_CANVAS_OFFSET = -834;

        //TopScreen Offsets:
        private const int TOP_WIDTH = 1920;
        private const int TOP_HEIGHT = 1080;
        private const int TOP_OFFSET = 464;

        //ReelScreen Offsets
        private const int REEL_CANVAS_OFFSET = 1080;
        private const int REEL_WIDTH = 1920;
        private const int REEL_HEIGHT = 1080;
        private const int REEL_OFFSET = 928;

        //Button Panel Offsets:
        private const int PANEL_WIDTH = 1366;
        private const int PANEL_HEIGHT = 254;
        private const int PANEL_OFFSET = 1044;
        private const int PANEL_CANVAS_OFFSET = 2160;
        #endregion

        public override void GenerateWindows(GameCore.GameMode currentGameMode)
        {
            object designBuildINI = DataManager.GetINIValue("DesignBuild");
            if (designBuildINI != null)
            {
                _DesignView = bool.Parse((string)designBuildINI);
            }

            if (currentGameMode == GameCore.GameMode.DESKTOP)
            {
                if (_DesignView == false)
                {
                    // Each request passes a full size followed by the same size multiplied by
                    // SCREEN_SCALE. The last value is this window's canvas offset: 1080 here, 0
                    // for the top screen and the banner and panel constants below.
                    GraphicsManager.RequestWindow(new GraphicsManager.WindowRequest(0, WINDOW_OFFSET / 2, WINDOW_OFFSET / 2,
                        1920, 1080, (int)(1920 * SCREEN_SCALE),
                        (int)(1080 * SCREEN_SCALE), "ReelScreen", 0, 1080,
                        WindowInstance.WindowMode.WINDOWED, true, false));
                    GraphicsManager.RequestWindow(new GraphicsManager.WindowRequest(0, WINDOW_OFFSET / 4, WINDOW_OFFSET / 4,
                        1920, 1080, (int)(1920 * SCREEN_SCALE),
                    (int)(1080 * SCREEN_SCALE), "TopScreen", 0, 0,
                    WindowInstance.WindowMode.WINDOWED, true, false));
                    // Banner scales to (int)(1920 * 0.7) = 1344 by (int)(834 * 0.7) = 583.
                    GraphicsManager.RequestWindow(new GraphicsManager.WindowRequest(0, 0, 0,
                        BANNER_WIDTH, BANNER_HEIGHT, (int)(BANNER_WIDTH * SCREEN_SCALE),
                        (int)(BANNER_HEIGHT * SCREEN_SCALE), "Banner", 0, BANNER_CANVAS_OFFSET,
                        WindowInstance.WindowMode.WINDOWED, true, false));
                    // Panel scales to (int)(1366 * 0.7) = 956 by (int)(254 * 0.7) = 177, at the
                    // position pair 75, 625.
                    GraphicsManager.RequestWindow(new GraphicsManager.WindowRequest(0, WINDOW_OFFSET / 2 + WINDOW_OFFSET / 4, 625,
                        PANEL_WIDTH, PANEL_HEIGHT, (int)(PANEL_WIDTH * SCREEN_SCALE),
                        (int)(PANEL_HEIGHT * SCREEN_SCALE), "ButtonPanel", 0, PANEL_CANVAS_OFFSET,
                        WindowInstance.WindowMode.WINDOWED, true, false));
                }
                else
                {
                    // Both screens reuse TOP_OFFSET (464) as their height. The top screen sits at
                    // 925,0 and the reel at 925,464, which matches that height.
                    GraphicsManager.RequestWindow(new GraphicsManager.WindowRequest(0, SCREEN_OFFSET, TOP_OFFSET,
                    1920, 1080, (int)(1920 * DESIGN_SCALE),
                    (int)(TOP_OFFSET), "ReelScreen", 0, 1080,
                    WindowInstance.WindowMode.WINDOWED_FULL_SCREEN, true, false));
                    GraphicsManager.RequestWindow(new GraphicsManager.WindowRequest(0, SCREEN_OFFSET, 0,
                        1920, 1080, (int)(1920 * DESIGN_SCALE),
                    (int)(TOP_OFFSET), "TopScreen", 0, 0,
                    WindowInstance.WindowMode.WINDOWED_FULL_SCREEN, true, false));
                    // Banner and panel heights are fixed at 358 and 109 and are not derived from
                    // DESIGN_SCALE.
                    GraphicsManager.RequestWindow(new GraphicsManager.WindowRequest(0, WINDOW_OFFSET, 0,
                        1920, BANNER_HEIGHT, (int)(BANNER_WIDTH * DESIGN_SCALE),
                        (int)(358), "Banner", 0, BANNER_CANVAS_OFFSET,
                        WindowInstance.WindowMode.WINDOWED_FULL_SCREEN, true, false));
                    GraphicsManager.RequestWindow(new GraphicsManager.WindowRequest(0, PANEL_OFFSET,
                        REEL_OFFSET, PANEL_WIDTH, PANEL_HEIGHT, (int)(PANEL_WIDTH * DESIGN_SCALE),
                        (int)(109), "ButtonPanel", 0, PANEL_CANVAS_OFFSET,
                        WindowInstance.WindowMode.WINDOWED_FULL_SCREEN, true, false));
                }            
            }
            else
            {
                // Outside desktop, the reel, top and banner sizes are one pixel shorter than the
                // matching constants (1079 and 833), and the panel uses 1366x253.
                GraphicsManager.RequestWindow(new GraphicsManager.WindowRequest(0, 0, 0,
                    1920, 1079, 1920,
                    1079, "ReelScreen", 0, 1080,
                    WindowInstance.WindowMode.WINDOWED_FULL_SCREEN, true, false));
                GraphicsManager.RequestWindow(new GraphicsManager.WindowRequest(0, 1920, 0,
                    1920, 1079, 1920,
                    1079, "TopScreen", 0, 0,
                    WindowInstance.WindowMode.WINDOWED_FULL_SCREEN, true, false));
                GraphicsManager.RequestWindow(new GraphicsManager.WindowRequest(0, 0, -1080,
                    1920, 833, 1920,
                    833, "Banner", 0, BANNER_CANVAS_OFFSET,
                    WindowInstance.WindowMode.WINDOWED_FULL_SCREEN, true, false));
                GraphicsManager.RequestWindow(new GraphicsManager.WindowRequest(0, 0, 0,
                    1366, 253, 1366,
                    253, "ButtonPanel", 0, PANEL_CANVAS_OFFSET,
                    WindowInstance.WindowMode.WINDOWED_FULL_SCREEN, true, false));
            }

            GraphicsManager.StaticInit();
            // Runs after StaticInit. The number 3 is the same as ButtonPanelWindowIndex, and the
            // window is moved to 0,1594.
            if (currentGameMode == GameCore.GameMode.VIDEOBET)
            {
                GraphicsManager.GetWindow(3).MoveWindow(new Vector2(0.0f, 1594.0f));
            }
        }

        /// <summary>
        /// Built fresh from the static fields on each read, so later changes to those fields show
        /// up here.
        /// </summary>
        public override int[] WindowIndexOrders => new int[]{BannerScreenWindowIndex, TopScreenWindowIndex, ReelScreenWindowIndex, ButtonPanelWindowIndex};

        /// <summary>
        /// Public and mutable: assigning these changes WindowIndexOrders but not the fixed
        /// GetWindow(3) call above.
        /// </summary>
        public static int BannerScreenWindowIndex = 0;
        public static int TopScreenWindowIndex = 1;
        public static int ReelScreenWindowIndex = 2;
        public static int ButtonPanelWindowIndex = 3;
    }
}
