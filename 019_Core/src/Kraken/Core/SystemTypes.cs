/*
 * Global registry of implementation types for the platform services, plus one shared IIo instance.
 * Every field is public, static and mutable, and stays null until some code assigns it.
 */
using System;
using Kraken.Core.Sys;

namespace Kraken.Core
{
    public static class SystemTypes
    {
        public static Type SysThreadingThreadingHandler;
        public static Type SysCoreHandler,
                           AssetsAssetLoader,
                           GraphicsRenderEngine,
                           GraphicsWindowInstance,
                           Pal,
                           InputInputHandler,
                           SocialHandler,
                           AnalyticsHandler,
                           RenderEngine,
                           AudioManager,
                           AudioPlayer,
                           GLFunctions,
                           IO, 
                           PurchaseHandler;

        public static IIo IOInstance;
    }
}
