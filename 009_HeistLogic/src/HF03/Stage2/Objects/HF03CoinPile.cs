/*
 * A coin pile that steps through numbered sprites as loot is taken from it. The constructor
 * indexes the sprites, reads the glint areas and places a glint on the first. IncrementStage picks
 * the sprite matching the stage fraction and moves the glint. Pickup flashes the current sprite
 * and reports whether loot remains, and Reset returns to stage 0. MaxStage is supplied through the
 * loot collector's MaxStage setter.
 */
using System;
using System.Collections.Generic;
using Core.Interfaces.Core;
using Core.Interfaces.Core.Effects;
using HeistCore.Interfaces.Pickups;
using Kraken.Core;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.Events;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Shaders;
using Kraken.Core.Graphics.Sprites;
using Object = Kraken.Core.GameLogic.GameObject;

namespace HF03.Stage2.Objects
{
    [ObjectTag("HF03CoinPile")]
    public sealed class HF03CoinPile : CustomObject, IPickupArea
    {
        /* CONS & DESTRUCS
         * ***************************/
        public HF03CoinPile(ParsedPackage package) : base(package, false, true)
        {
            _Hitbox = Get<Core.Data.Hitbox>(Name + "-Hitbox");
            var stageSprites = GetAll<Sprite>();
            _Stages = new Sprite[stageSprites.Count];
            foreach (var stage in stageSprites)
            {
                // Each sprite's slot is its name minus the object name, so sprite "Pile3" on
                // object "Pile" goes to slot 3; unparsable names land in slot 0, and numbers must
                // stay below the sprite count.
                int.TryParse(stage.Name.Replace(Name ?? "", ""), out var stagenum);
                _Stages[stagenum] = stage;
            }

            var areas = new List<Rect>();
            // Reads GlintArea-0, GlintArea-1 and so on, stopping at the first missing index, so
            // areas must be numbered without gaps, and GlintArea-0 must exist for the glint setup
            // below.
            for (var i = 0;; i++)
            {
                if (!package.TryGetValue($"GlintArea-{i}", out Rect glintArea))
                    break;
                areas.Add(glintArea);
            }

            _GlintAreas = areas.ToArray();
            _Glint = Get<IGlint>(Name + "-Glint");
            _Glint.Offset = _GlintAreas[0].TopLeft();
            _Glint.Size = _GlintAreas[0].Size();

            Progress = 0f;
            _Flicker = new HsvShader
            {
                HSVOffset = new OpenTK.Vector3(1f, 1f, 1.5f)
            };

            // Flash length falls back to 0.05 s when the package gives none.
            _FlashSeconds = package.TryGetValue("FlashSeconds", out float flashSeconds) ? flashSeconds : 0.05f;
        }

        public Rect HitBox => _Hitbox.GetGlobalRect();

        public void SetEnabled(bool toEnable)
        {
            _Active = toEnable;
        }


        public float Progress { get; private set; }
        public int MaxStage { get; set; }
        public int CurrentStage { get; private set; }

        public void IncrementStage()
        {
            CurrentStage++;
            if (CurrentStage >= MaxStage)
                CurrentStage = MaxStage;

            Progress = (float) CurrentStage / MaxStage;
            // Sprite index scales with progress: with 5 sprites and MaxStage 8, stage 3 gives
            // Progress 0.375 and index (int)(4 × 0.375) = 1, and stage 8 gives index 4.
            _StageSpriteIndex = (int) ((_Stages.Length - 1) * Math.Abs(Progress));
            for (var i = 0; i < _Stages.Length; i++)
                _Stages[i].Visible = i == _StageSpriteIndex;

            // When the chosen sprite has no matching glint area, such as index 4 with only four
            // areas, the glint is stopped.
            if (_StageSpriteIndex < _GlintAreas.Length)
            {
                var area = _GlintAreas[_StageSpriteIndex];
                var pos = area.TopLeft();
                _Glint.Offset = pos;
                _Glint.Size = area.Size();
            }
            else
            {
                _Glint.Stop();
            }
        }

        public bool Pickup()
        {
            // The flash runs even when no loot is left; the return value lets the collector refuse
            // the pickup once CurrentStage reaches MaxStage.
            var currentStage = _Stages[_StageSpriteIndex];
            currentStage.SetCustomShader(_Flicker);
            new TimedCallback(TimeSpan.FromSeconds(_FlashSeconds), () => currentStage.SetCustomShader(null), CALLBACKS);
            return CurrentStage < MaxStage;
        }


        public void Reset()
        {
            Progress = 0f;
            CurrentStage = 0;
            var spriteIndex = (int) ((_Stages.Length - 1) * Math.Abs(Progress));
            for (var i = 0; i < _Stages.Length; i++)
                _Stages[i].Visible = i == spriteIndex;

            _Glint.Offset = _GlintAreas[0].TopLeft();
            _Glint.Size = _GlintAreas[0].Size();
            // Restarts the glint that IncrementStage may have stopped.
            _Glint.Start();
        }

        /* UPDATE
         * ****************************/
        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }

        /* DISPOSE
         * ************************/
        public override void Dispose()
        {
            base.Dispose();
            _Flicker.Dispose();
        }

        /* FIELDS
         * ************************/
        private const string CALLBACKS = "HF03CoinPile_Callbacks";

        private readonly Sprite[] _Stages;
        private readonly Rect[] _GlintAreas;

        private readonly IGlint _Glint;
        private readonly HsvShader _Flicker;

        private float _FlashSeconds;

        private Core.Data.Hitbox _Hitbox;
        private bool _Active;
        private int _StageSpriteIndex;
    }
}
