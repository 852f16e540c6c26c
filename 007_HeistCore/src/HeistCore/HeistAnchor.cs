/*
 * Moves the named heist anchor vertically to make up for screen heights below 1440, scaling each
 * 360-pixel step by the caller's offset.
 */
using Kraken.Core.GameLogic;
using Kraken.Core.Layout;

namespace HeistCore
{
    public static class HeistAnchor
    {
        private static Container _ScreenContainer;
        private static Container ScreenContainer => _ScreenContainer ?? (_ScreenContainer = Container.GetContainerByName("ScreenContainer"));

        private static Anchor _Anchor;
        public static Anchor Get => _Anchor ?? Anchor.GetAnchorByName("HeistAnchor", true);
        
        public static void SetResolutionOffset(float resolutionOffset)
        {
            // For a 1080-high screen container the step is (1440-1080)/360 = 1, so YOffset equals
            // resolutionOffset.
            float offsetBy = (1440-ScreenContainer.Height) / 360;
            Get.YOffset = offsetBy * resolutionOffset;
        }
    }
}
