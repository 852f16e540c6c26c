/*
 * Spawns ambient objects on a timer while enabled. The first spawn waits FirstSpawnTime and later
 * ones wait SpawnTime. Each spawn asks one randomly picked child spawner for a batch, then
 * activates and tracks every ambient in it. Spawning happens only on high-performance platforms.
 * Tracked ambients are pruned once disposed, follow the controller's invisible override, and are
 * disposed along with it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Interfaces.Towns.Objects.Ambients;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Platform;
using Kraken.Core.Platform.Pals;

namespace TownCore.Objects.Ambients
{
    [ObjectTag("AmbientController")]
    public sealed class AmbientController : CustomObject, IAmbientController
    {
        private readonly List<IAmbientSpawner> _AmbientSpawners;
        private readonly List<IAmbient> _SpawnedAmbients = new List<IAmbient>();
        private readonly TimeSpan _SpawnTime;
        private bool _Enabled;
        /// <summary>
        /// Static, so every controller draws from one shared random sequence.
        /// </summary>
        private static readonly Random _Rng = new Random();
        private TimeSpan _TimeTilAmbient;

        public AmbientController(ParsedPackage package) : base(package, true, false)
        {
            _AmbientSpawners = GetAll<IAmbientSpawner>();
            // Package values are read as float milliseconds; for example, 5000 means a five-second
            // wait before the first spawn.
            _TimeTilAmbient = TimeSpan.FromMilliseconds(package.GetValue<float>("FirstSpawnTime"));
            _SpawnTime = TimeSpan.FromMilliseconds(package.GetValue<float>("SpawnTime"));
        }

        private void CreateAmbient()
        {
            // This guards the random index below, which would have nothing to point at if there
            // were no spawners.
            if (_AmbientSpawners.Count == 0)
            {
                return;
            }
            var ambients = _AmbientSpawners[_Rng.Next(_AmbientSpawners.Count)].SpawnAmbients();
            _SpawnedAmbients.AddRange(ambients);
            foreach (var ambient in ambients)
            {
                ambient.Activate();
            }
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            // Pruning runs even while disabled, so disposed ambients do not linger in the tracked
            // list.
            _SpawnedAmbients.RemoveAll(s => s.IsDisposed());
            if (!_Enabled)
            {
                return;
            }
            _TimeTilAmbient -= timeSinceLastUpdate;
            // A spawn fires only once the countdown drops below zero; a countdown of exactly zero
            // waits another update.
            if (_TimeTilAmbient >= TimeSpan.Zero)
            {
                return;
            }
            // On lower performance levels the spawn is skipped but the countdown still resets, so
            // the check comes round again every SpawnTime.
            if (PalGateway.ActivePal.PerformanceIndex == BasePal.PlatformPerformanceIndex.HIGH)
            {
                CreateAmbient();
            }
            // Overshoot is discarded: with SpawnTime at 3000 ms and the countdown at -40 ms, the
            // next spawn is a full 3000 ms away.
            _TimeTilAmbient = _SpawnTime;
        }

        public override void SetInvisibleOverride(bool invisibleOverride)
        {
            base.SetInvisibleOverride(invisibleOverride);
            
            // Only tracked ambients that are GameObjects receive the override; any others are
            // passed over.
            foreach (var ambient in _SpawnedAmbients.OfType<GameObject>())
            {
                ambient.SetInvisibleOverride(invisibleOverride);
            }
        }

        public override void Dispose()
        {
            base.Dispose();
            _AmbientSpawners.Clear();
            // Ambients already disposed are skipped so none is disposed twice.
            foreach (var ambient in _SpawnedAmbients.Where(s => !s.IsDisposed()))
            {
                ambient.Dispose();
            }
            _SpawnedAmbients.Clear();
        }

        public void SetEnabled(bool toEnable)
        {
            _Enabled = toEnable;
        }
    }
}
