/*
 * Drives a sign's light sprites through child LightPattern objects. While active, each time the
 * current pattern's TimeTilChange elapses, it hides the current group, advances the pattern, shows
 * the new group and restarts the countdown. It registers with every pattern, so one that finishes
 * its loops calls OnPatternComplete. That method switches to a different pattern at random, resets
 * it and adopts its timing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Interfaces.Towns.Listeners;
using Core.Interfaces.Towns.Objects.Buildings.Sign;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Sprites;

namespace TownCore.Objects.Ambients
{
    [ObjectTag("SignLights")]
    public sealed class SignLights : CustomObject, ISignLights, ILightPatternListener
    {
        private readonly List<ILightPattern> _Patterns;
        private TimeSpan _TimeTilLightChange;
        private readonly Random _Rng = new Random();
        private readonly List<Sprite> _Lights;
        private int _CurrentPattern;
        private bool _Active;

        public SignLights(ParsedPackage package) : base(package, true, false)
        {
            // The constructor needs at least one pattern and one light sprite, because indexing
            // _Patterns and calling _Lights.First() throw otherwise.
            _Patterns = GetAll<ILightPattern>().ToList();
            Visible = true;
            _Lights = GetAll<Sprite>().ToList();
            _CurrentPattern = _Rng.Next(_Patterns.Count);
            foreach (var pattern in _Patterns)
            {
                pattern.RegisterListener(this);
            }
            // Only the starting pattern's current group is hidden here; other sprites keep the
            // visibility they loaded with.
            SetLights(false);
            _TimeTilLightChange = _Patterns[_CurrentPattern].TimeTilChange;
            // The object takes the first light's depth so it sorts together with its sprites.
            Z = _Lights.First().Z;
        }

        public void SetEnabled(bool toEnable)
        {
            // A repeated call with the same state returns early, so enabling twice does not
            // re-show the lights.
            if (_Active == toEnable)
            {
                return;
            }
            _Active = toEnable;
            // Enabling while not Visible leaves the lights off; disabling hides every light
            // sprite, not just the current group.
            if (_Active && Visible)
            {
                SetLights(true);
                return;
            }
            foreach (var light in _Lights)
            {
                light.Visible = false;
            }
        }

        public void OnPatternComplete()
        {
            // Builds every pattern index except the current one so the next pick differs. With 3
            // patterns and current 1, the choices are 0 and 2; with a single pattern the list ends
            // up empty and that pattern is reused.
            var indexes = new List<int>();
            for (var i = 0; i < _Patterns.Count; i++)
            {
                indexes.Add(i);
            }
            indexes.Remove(_CurrentPattern);
            if (indexes.Count > 0)
            {
                _CurrentPattern = indexes[_Rng.Next(indexes.Count)];
            }
            // Reset puts the chosen pattern back at group 0, loop 0; without it, a reused pattern
            // would report completion again on its next step.
            _Patterns[_CurrentPattern].Reset();
            _TimeTilLightChange = _Patterns[_CurrentPattern].TimeTilChange;
        }

        private void SetLights(bool isVisible)
        {
            var toUpdate = _Patterns[_CurrentPattern].GetCurrentLights();
            for (var i = 0; i < toUpdate.Count; i++)
            {
                // Group entries index into the sprite list, so an index at or past its count
                // throws.
                _Lights[toUpdate[i]].Visible = isVisible;
            }
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            if (!_Active)
            {
                return;
            }
            _TimeTilLightChange -= timeSinceLastUpdate;
            if (_TimeTilLightChange < TimeSpan.Zero)
            {
                SetLights(false);
                // ChangeLight may call OnPatternComplete synchronously and switch _CurrentPattern,
                // so the lights shown next come from the new pattern's first group.
                _Patterns[_CurrentPattern].ChangeLight();
                SetLights(true);
                _TimeTilLightChange = _Patterns[_CurrentPattern].TimeTilChange;
            }
        }

        public override void SetInvisibleOverride(bool invisibleOverride)
        {
            base.SetInvisibleOverride(invisibleOverride);
            foreach (var light in _Lights)
            {
                light.SetInvisibleOverride(invisibleOverride);
            }
        }

        public override void Dispose()
        {
            base.Dispose();
            _Patterns.Clear();
            _Lights.Clear();
        }
    }
}
