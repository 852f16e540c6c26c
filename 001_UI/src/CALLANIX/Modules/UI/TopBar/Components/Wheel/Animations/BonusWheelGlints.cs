/*
 * Steps a set of glint sprites around a ring of light positions, moving every glint one position
 * along each time WaitTime elapses while playing. The constructor collects sprites named with this
 * object's "-Glint" prefix. It reads Vector2 offsets from "LightPosition-<n>-Offset" package
 * values, keyed by n. Update places glint i at position (current + i) modulo the position count,
 * then advances or resets the current index. Play and Stop only toggle the playing flag;
 * Stop(true) also notifies completion listeners.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Interfaces.Core.Animations;
using Core.Interfaces.Core.Listeners;
using JetBrains.Annotations;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Sprites;
using OpenTK;
using Sprite = Kraken.Core.Graphics.Sprites.Sprite;

namespace CALLANIX.Modules.UI.TopBar.Components.Wheel.Animations
{
    [ObjectTag("BonusWheelGlints")]
    public sealed class BonusWheelGlints : CustomObject, IAnimation
    {
        private readonly List<Sprite> _Glints;

        private readonly Dictionary<int, Vector2> _Positions = new Dictionary<int, Vector2>();

        private readonly TimeSpan _WaitTime;
        private readonly int _ResetIndex;

        [NotNull]
        private readonly List<IAnimationCompleteListener> _Listeners = new List<IAnimationCompleteListener>();

        private TimeSpan _ElapsedTime;
        private Boolean _Playing;
        private Int32 _CurrentIndex;

        public BonusWheelGlints([NotNull] ParsedPackage package) : base(package, true, false)
        {
            _Glints = GetAll<Sprite>().Where(s => s.Name.StartsWith(Name + "-Glint")).ToList();
            _WaitTime = TimeSpan.FromSeconds(GetValue<float>("WaitTime"));
            _ResetIndex = GetValue<int>("ResetIndex");
            _CurrentIndex = _ResetIndex;

            // Keys are split on '-' into prefix, number and type. Only Offset entries are stored,
            // and a repeated number keeps its first offset. A middle part that is not an integer
            // makes int.Parse throw.
            foreach (var item in package.Values.Where(s => s.Item1.StartsWith("LightPosition")).ToArray())
            {
                var splitKey = item.Item1.Split('-');
                var postionPrefix = splitKey[0];
                var lightNumber = int.Parse(splitKey[1]);
                var positionType = splitKey[2];

                if (positionType != "Offset") continue;

                var offset = package.GetValue<Vector2>($"{postionPrefix}-{lightNumber}-{positionType}");

                if (!_Positions.ContainsKey(lightNumber))
                {
                    _Positions.Add(lightNumber, offset);
                }
            }
        }

        public void Play()
        {
            _Playing = true;
        }

        public void Stop(Boolean complete)
        {
            // Elapsed time and the current index are kept, so a later Play resumes from where the
            // glints stopped.
            _Playing = false;

            if (!complete)
            {
                return;
            }

            foreach (var listener in _Listeners)
            {
                listener.OnAnimationComplete(this);
            }
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            if (!_Playing)
            {
                return;
            }

            _ElapsedTime += timeSinceLastUpdate;

            if (_ElapsedTime < _WaitTime)
            {
                return;
            }

            for (var i = 0; i < _Glints.Count; i++)
            {
                // Only the remainder is used, which wraps around the position count; the lookup
                // requires positions numbered 0 to Count - 1. With 8 positions, 3 glints and
                // current index 6, the glints take positions 6, 7 and 0.
                Math.DivRem(_CurrentIndex + i, _Positions.Count, out var index);

                _Glints[i].Offset = _Positions[index];
            }

            // The index resets only after it reaches the count, so Count is used once (the same as
            // 0 after the modulo). Continuing the example, 6 becomes 7, then 8, then ResetIndex.
            if (_CurrentIndex >= _Positions.Count)
            {
                _CurrentIndex = _ResetIndex;
            }
            else
            {
                _CurrentIndex++;
            }

            // Elapsed time restarts at zero rather than having WaitTime subtracted, so any
            // overshoot is dropped and each step waits at least WaitTime.
            _ElapsedTime = TimeSpan.Zero;
        }

        public void RegisterListener(IAnimationCompleteListener listener)
        {
            if (!_Listeners.Contains(listener))
            {
                _Listeners.Add(listener);
            }
        }

        public void DeregisterListener(IAnimationCompleteListener listener)
        {
            if (_Listeners.Contains(listener))
            {
                _Listeners.Remove(listener);
            }
        }
    }
}
