/*
 * Loads the fixed boot, font, text and loading-transition packs through one LoadingTracker and
 * adds the debug packs when the constructor's flag is set. When the tracker reports completion, it
 * logs and hands that same flag to the caller's callback, so the caller learns whether debug
 * content was requested.
 */
using System;
using System.Collections.Generic;
using Kraken.Core.ErrorManagement;
using Kraken.Core.SlotTemplate.Loading;

namespace LobbyCore.Startup.Loading
{
  internal class LoadAllLocalAssets : IDisposable
  {
    private readonly bool _DebugScene;

    public LoadAllLocalAssets(bool debugScene)
    {
      _DebugScene = debugScene;
    }

    public void Dispose()
    {
      
    }

    public void Load(Action<bool> loadingCompleted)
    {
      LoadingTracker loadingTracker = new LoadingTracker(false);
      loadingTracker.AddPacks(new KeyValuePair<string, string>[]
      {
        new KeyValuePair<string, string>("Content/Graphics/Boot.pack", "Boot"),
        new KeyValuePair<string, string>("Content/XML/XBoot.pack", "XBoot"),
        new KeyValuePair<string, string>("Content/Audio/ABoot.pack", "ABoot"),

        new KeyValuePair<string, string>("Content/Graphics/Fonts.pack", "Fonts"),

        new KeyValuePair<string, string>("Content/XML/Text.pack", "Text"),

        new KeyValuePair<string, string>("Content/XML/XLoadingTransition.pack", "XLoadingTransition"),
        new KeyValuePair<string, string>("Content/Graphics/LoadingTransition.pack", "LoadingTransition"),
      });

      // Debug packs are added one at a time inside a try. If either AddPackName throws, the error
      // is logged and loading goes on without them, but the callback still receives true.
      if (_DebugScene)
      {
        try
        {
          loadingTracker.AddPackName("Content/XML/XDebug.pack", "XDebug");
          loadingTracker.AddPackName("Content/Graphics/Debug.pack", "Debug");
        }
        catch
        {
          Logger.Log(Logger.LogType.ERROR, "Debug pack is not included, so debug objects were not created");
        }
      }

      loadingTracker.OnComplete(delegate
      {
        Logger.Log("Startup: local packs loaded");
        loadingCompleted(_DebugScene);
      });

      loadingTracker.Run();
    }
  }
}
