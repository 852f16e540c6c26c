/*
 * Tracks a set of asset packs from the start of pre-loading to completion through a fluent
 * builder. Packs are registered as file name and reference name pairs and callbacks are attached;
 * Run then starts pre-loading each pack. Update polls every reference name and reports progress
 * through the OnLoad callbacks as each pack finishes. Once all packs are counted it fires the
 * completion callbacks and disposes the tracker. Nothing advances unless Update is called.
 */
using Kraken.Core.Assets;
using Kraken.Core.ErrorManagement;
using Kraken.Core.GameLogic;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kraken.Core.SlotTemplate.Loading
{
    public sealed class LoadingTracker : GameObject
    {
        /// <summary>
        /// Keyed by file name, so adding the same file twice makes Dictionary.Add throw
        /// ArgumentException. The values are the reference names polled in Update.
        /// </summary>
        private Dictionary<string, string> _AssetPackNames = new Dictionary<string, string>();
        /// <summary>
        /// Reference names already reported, so each pack fires OnLoad only once.
        /// </summary>
        private readonly List<string> _LoadedPackNames = new List<string>();
        private Action<string, float> _OnLoad;
        private Action _OnLoadingComplete;
        private bool _Running;
        private readonly bool _DebugOutput;
        private readonly string _ShortName;

        public LoadingTracker(bool debugOutput = false) : base(true)
        {
            _DebugOutput = debugOutput;
            // Log prefix built from the type name, a dash and the first five characters of Name,
            // or fewer if Name is shorter.
            _ShortName = GetType().Name + "-" + new string(Name.Take(5).ToArray());
        }

        public LoadingTracker AddPackName(string fileName, string referenceName)
        {
            _AssetPackNames.Add(fileName, referenceName);
            return this;
        }

        public LoadingTracker AddPacks(KeyValuePair<string, string>[] packDetails)
        {
            foreach (KeyValuePair<string, string> detail in packDetails)
            {
                AddPackName(detail.Key, detail.Value);
            }

            return this;
        }

        public LoadingTracker AddPacks(Dictionary<string, string> packDetails)
        {
            foreach (KeyValuePair<string, string> detail in packDetails)
            {
                AddPackName(detail.Key, detail.Value);
            }

            return this;
        }

        public LoadingTracker OnLoad(Action<string, float> onLoad)
        {
            // Handlers accumulate: each OnLoad call adds to the ones already attached, and
            // OnComplete works the same way.
            _OnLoad += onLoad;
            return this;
        }

        public LoadingTracker OnComplete(Action onComplete)
        {
            _OnLoadingComplete += onComplete;
            return this;
        }

        public LoadingTracker Run()
        {
            // A second Run throws, and nothing here resets _Running.
            if (_Running)
                throw new Exception("You cannot start a LoadingTracker if it is already running");

            _Running = true;
            StartLoad();

            return this;
        }

        private void StartLoad()
        {
            // Start pre-loading asset packs
            foreach (KeyValuePair<string, string> packDetails in _AssetPackNames)
            {
                AssetPack.PreLoadAssetPack(packDetails.Key, packDetails.Value);
            }
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            if (_Running == false)
                return;

            foreach (KeyValuePair<string, string> packDetails in _AssetPackNames)
            {
                if (_LoadedPackNames.Contains(packDetails.Value) == false && AssetPack.IsAssetPackLoaded(packDetails.Value))
                {
                    LoadComplete(packDetails.Value);
                }
            }

            // With no packs registered this is 0 == 0, so the first Update after Run completes at
            // once.
            if (_LoadedPackNames.Count == _AssetPackNames.Count)
            {
                _OnLoadingComplete?.Invoke();
                if (_DebugOutput == true)
                {
                    Logger.Log(Logger.LogType.DEBUG, _ShortName + " - Has completed loading of all packs");
                }
                // Dispose clears the callbacks and the pack table, so handlers must be attached
                // before loading completes.
                Dispose();
            }
        }

        private void LoadComplete(string key)
        {
            _LoadedPackNames.Add(key);
            // Progress fraction from 0 to 1: with 4 packs, the third one loaded gives 3 / 4 =
            // 0.75, which is logged as 75% complete.
            float percentageLoaded = (float)_LoadedPackNames.Count / _AssetPackNames.Count;
            _OnLoad?.Invoke(key, percentageLoaded);

            if (_DebugOutput == true)
            {
                Logger.Log(Logger.LogType.DEBUG, string.Format("{0} - has loaded pack, {1}. {2}% complete", _ShortName, key, percentageLoaded * 100));
            }
        }

        public override void Dispose()
        {
            base.Dispose();

            _OnLoadingComplete = null;
            _OnLoad = null;
            
            _AssetPackNames.Clear();
            _AssetPackNames = null;
        }
    }
}
