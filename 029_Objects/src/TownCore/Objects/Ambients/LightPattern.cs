/*
 * Describes one blinking sequence as groups of light indexes, parsed from LightArray as
 * colon-separated groups of comma-separated numbers. Callers step it with ChangeLight and read the
 * active group with GetCurrentLights. Update is empty, so the owner does all the timing. Once the
 * configured number of loops is exceeded, every further step notifies the listeners until Reset is
 * called.
 */
using System;
using System.Collections.Generic;
using Core.Interfaces.Towns.Listeners;
using Core.Interfaces.Towns.Objects.Buildings.Sign;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;

namespace TownCore.Objects.Ambients
{
    [ObjectTag("LightPattern")]
    public sealed class LightPattern : GameObject, ILightPattern
    {
        private readonly List<ILightPatternListener> _Listeners = new List<ILightPatternListener>();
        private readonly List<List<int>> _LightIndexes;
        private readonly int _NumberOfLoops;
        private int _CurrentLightIndex;
        private int _CurrentLoop;
        /// <summary>
        /// Read as whole milliseconds; this is the delay the owner waits between steps.
        /// </summary>
        public TimeSpan TimeTilChange { get; }

        public LightPattern(ParsedPackage package) : base(package, true, true)
        {
            _NumberOfLoops = package.GetValue<int>("NumberOfLoops");
            TimeTilChange = TimeSpan.FromMilliseconds(package.GetValue<int>("TimeTilChange"));
            _CurrentLightIndex = 0;
            _CurrentLoop = 0;
            _LightIndexes = new List<List<int>>();
            // For example, "0,1:2,3:4" yields three groups: [0,1], [2,3] and [4].
            foreach (var lightGroup in package.GetValue<string>("LightArray").Split(':'))
            {
                var lights = new List<int>();
                foreach (var light in lightGroup.Split(','))
                {
                    // Empty entries from trailing or doubled commas are skipped, and a group with
                    // no numbers is still kept as an empty list; a non-numeric entry makes
                    // int.Parse throw.
                    if (!string.IsNullOrEmpty(light))
                    {
                        lights.Add(int.Parse(light));
                    }
                }
                _LightIndexes.Add(lights);
            }
        }

        public void Reset()
        {
            _CurrentLoop = 0;
            _CurrentLightIndex = 0;
        }

        public void ChangeLight()
        {
            _CurrentLightIndex++;
            // Wrapping back to the first group counts one finished loop. With 3 groups and
            // NumberOfLoops 1, the first wrap gives loop 1 and the second gives loop 2, which
            // exceeds 1 and triggers notification on that same step.
            if (_CurrentLightIndex == _LightIndexes.Count)
            {
                _CurrentLoop++;
                _CurrentLightIndex = 0;
            }
            if (_CurrentLoop > _NumberOfLoops)
            {
                // Iterating backwards lets a listener deregister itself inside OnPatternComplete
                // without causing the next listener to be skipped.
                for (var i = _Listeners.Count - 1; i >= 0; i--)
                {
                    _Listeners[i].OnPatternComplete();
                }
            }
        }

        public void RegisterListener(ILightPatternListener listener)
        {
            // Duplicate registrations are ignored, so each listener is called at most once per
            // step.
            if (!_Listeners.Contains(listener))
            {
                _Listeners.Add(listener);
            }
        }

        public void DeregisterListener(ILightPatternListener listener)
        {
            if (_Listeners.Contains(listener))
            {
                _Listeners.Remove(listener);
            }
        }

        /// <summary>
        /// Returns the stored list itself, which Dispose later empties.
        /// </summary>
        public List<int> GetCurrentLights()
        {
            return _LightIndexes[_CurrentLightIndex];
        }

        public override void Dispose()
        {
            _Disposed = true;
            foreach (var lights in _LightIndexes)
            {
                lights.Clear();
            }
            _LightIndexes.Clear();
            _Listeners.Clear();
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }
    }
}
