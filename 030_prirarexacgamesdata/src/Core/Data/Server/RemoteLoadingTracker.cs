/*
 * Tracks a set of asset packs through remote loading and reports progress by polling. Callers
 * chain AddPacks, OnLoad and OnComplete, then call Run, which asks the content loader to preload
 * every pack. Each Update then checks which packs are loaded, records each new one once and raises
 * progress. When all packs are loaded it raises completion and disposes the tracker, and Dispose
 * clears the callbacks and the pack list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Interfaces.Server.Content;
using Kraken.Core;
using Kraken.Core.Assets;
using Kraken.Core.ErrorManagement;
using Kraken.Core.GameLogic;

namespace Core.Data.Server {
    public sealed class RemoteLoadingTracker : GameObject{
        private Action<string, float> _OnLoad;
        private Action _OnLoadingComplete;
        private bool _Running;
        private readonly bool _DebugOutput;
        private readonly string _ShortName;
        /// <summary>
        /// Each tuple is passed to the loader as its two arguments; the second item is the pack
        /// name used for load checks and as the progress key.
        /// </summary>
        private List<Tuple<string, string>> _AssetPackNames = new List<Tuple<string, string>>();
        /// <summary>
        /// Second items of packs already reported as loaded.
        /// </summary>
        private readonly List<string> _LoadedPackNames = new List<string>();
        private readonly IServerContent _Loader;

        public RemoteLoadingTracker(IServerContent loader, bool debugOutput = false) : base(true, false){
            _DebugOutput = debugOutput;
            _Loader = loader;
            // Short label for debug logs: the type name, a dash and the first five characters of
            // Name, or fewer if Name is shorter.
            _ShortName = GetType().Name + "-" + new string(Name.Take(5).ToArray());
        }

        public RemoteLoadingTracker AddPacks(params Tuple<string, string>[] packDetails){
            foreach (Tuple<string, string> t in packDetails){
                _AssetPackNames.Add(t);
            }

            return this;
        }

        public RemoteLoadingTracker OnLoad(Action<string, float> onLoad){
            // Uses += so several handlers can subscribe; registering the same handler twice makes
            // it run twice.
            _OnLoad += onLoad;
            return this;
        }

        public RemoteLoadingTracker OnComplete(Action onComplete){
            _OnLoadingComplete += onComplete;
            return this;
        }

        /// <summary>
        /// Throws on a second call while running; Update does nothing until this sets the flag.
        /// </summary>
        public RemoteLoadingTracker Run(){
            if (_Running){
                throw new Exception("You cannot start a RemoteLoadingTracker if it is already running");
            }

            _Running = true;
            StartLoad();
            return this;
        }

        private void StartLoad(){
            // Only starts each preload; completion is found later by Update polling, not by a
            // callback from the loader.
            foreach (Tuple<string, string> t in _AssetPackNames){
                _Loader.PreloadContent(t.Item1, t.Item2);
            }
        }

        public override void Update(TimeSpan timeSinceLastUpdate){
            if (!_Running){
                return;
            }

            foreach (Tuple<string, string> t in _AssetPackNames){
                // Skips packs already recorded, so progress fires once per pack.
                if (_LoadedPackNames.Contains(t.Item2)){
                    continue;
                }

                if (AssetPack.IsAssetPackLoaded(t.Item2)){
                    LoadComplete(t.Item2);
                }
            }


            // Completion needs the loaded count to equal the pack count; with three packs, the
            // Update that sees the third one loaded also raises completion.
            if (_LoadedPackNames.Count != _AssetPackNames.Count){
                return;
            }

            _OnLoadingComplete?.Invoke();
            if (_DebugOutput){
                Logger.Log(Logger.LogType.DEBUG, _ShortName + " - Has completed loading of all packs");
            }

            // The completion callback runs before Dispose clears the callbacks and the pack list.
            Dispose();
        }

        private void LoadComplete(string key){
            _LoadedPackNames.Add(key);
            // The float cast avoids integer division, which would give 0 until the last pack; with
            // four packs, the second one loaded gives 0.5, logged as 50%.
            float per = (float) _LoadedPackNames.Count / _AssetPackNames.Count;
            _OnLoad?.Invoke(key, per);

            if (_DebugOutput){
                Logger.Log(Logger.LogType.DEBUG, $"{_ShortName} - has loaded pack, {key}. {per * 100f}% complete");
            }
        }

        /// <summary>
        /// Runs the base Dispose first, then drops the callback and pack references.
        /// </summary>
        public override void Dispose(){
            base.Dispose();
            _OnLoadingComplete = null;
            _OnLoad = null;
            _AssetPackNames.Clear();
            _AssetPackNames = null;
        }
    }
}
