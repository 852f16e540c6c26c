/*
 * Plays an endless chain of glints. Play schedules a first timed callback in a named group, and
 * each callback starts one randomly chosen glint and schedules the next. The chain only ends when
 * Stop hides and stops every glint and cancels the whole callback group; Dispose calls Stop before
 * clearing the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.Events;
using Kraken.Core.GameLogic;
using Core.Common.Helper;
using Core.Interfaces.Core.Effects;
using Core.Interfaces.Slots.LevelUp;

namespace Slots.Objects.LevelUp {
    [ObjectTag("LevelGlintAnimation")]
    public sealed class LevelGlintAnimation : CustomObject, IGlintPlayer {
        private readonly string         _CallbackGroup;
        private readonly Random         _Rng = new Random();
        private readonly List<IGlint>   _Glints;
        private readonly float          _MaxGlintSeconds;
        private readonly float          _MinGlintSeconds;
        private readonly float          _StartGlintTime;

        /// <summary>
        /// The glint started most recently, left out of the next pick so the same glint is not
        /// chosen twice in a row.
        /// </summary>
        private IGlint                  _LastGlint;

        public LevelGlintAnimation(ParsedPackage package) : base(package, true, true) {
            _CallbackGroup      = GetValue<string>("CallbackGroup");
            _StartGlintTime     = GetValue<float>("InitialGlintTime");
            _MaxGlintSeconds    = GetValue<float>("MaxGlintTime");
            _MinGlintSeconds    = GetValue<float>("MinGlintTime");

            _Glints = GetAll<IGlint>();
        }

        public void Play() {
            // The first glint waits InitialGlintTime seconds before starting.
            _ = new TimedCallback(TimeSpan.FromSeconds(_StartGlintTime), PlayRandomGlint, _CallbackGroup);
        }

        private void PlayRandomGlint() {
            // Works on a copy so removing the previous glint leaves _Glints intact for later
            // picks.
            var available = _Glints.ToList();
            if (_LastGlint != null) {
                available.Remove(_LastGlint);
            }

            _LastGlint = _Rng.GetFromCollection(available);
            _LastGlint.Start();

            // The delay falls between MinGlintTime and MinGlintTime plus MaxGlintTime; e.g. min 1,
            // max 3 and NextDouble 0.5 give 1 + 0.5 * 3 = 2.5 seconds.
            _ = new TimedCallback(TimeSpan.FromSeconds(_MinGlintSeconds + (float)_Rng.NextDouble() * _MaxGlintSeconds),
                PlayRandomGlint, _CallbackGroup);

        }

        public override void Update(TimeSpan timeSinceLastUpdate) {
        }

        public void Stop() {
            foreach (var glint in _Glints) {
                glint.Visible = false;
                glint.Stop();
            }

            // Cancelling the group drops the pending callback, so no further glint starts.
            TimedCallbackManager.CancelGroup(_CallbackGroup);
        }

        public override void Dispose() {
            Stop();
            
            base.Dispose();
            _Glints.Clear();
            _LastGlint = null;
        }
    }
}
