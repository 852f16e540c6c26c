/*
 * A drop-area bag that shows one fill-level sprite at a time. The constructor indexes its sprites
 * by the number left in each sprite name after the object's name is removed. IncrementStage and
 * Reset map CurrentStage over MaxStage onto that array to pick the single visible sprite.
 */
using Core.Data;
using Core.Interfaces.Core;
using Core.Interfaces.Core.Input;
using HeistCore.Interfaces.Pickups;
using System;
using Kraken.Core;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Sprites;
using OpenTK;
using Core.Common.Objects;
using Kraken.Core.Interfaces;

namespace HF03.Stage2.Objects
{
    [ObjectTag("HF03CoinBag")]
    public sealed class HF03CoinBag : CustomObject, IDropArea
    {
        private readonly Sprite[] _Stages;

        private Hitbox _Hitbox;

        private bool _Enabled;

        public HF03CoinBag(ParsedPackage package) : base(package, false, true)
        {
            _Hitbox = Get<Hitbox>(Name + "-Hitbox");
            var stages = GetAll<Sprite>();
            _Stages = new Sprite[stages.Count];
            foreach (var stage in stages)
            {
                int index;
                // For an object named Bag, a sprite named Bag3 lands at index 3; a name that
                // doesn't parse gives 0, and an index at or past the sprite count throws.
                int.TryParse(stage.Name.Replace(Name ?? "", ""), out index);
                _Stages[index] = stage;
                _Stages[index].Visible = index == 0;
            }
        }

        public Rect HitBox => _Hitbox.GetGlobalRect();

        public void SetEnabled(bool toEnable)
        {
            _Enabled = toEnable;
        }

        public float Progress { get; private set; }

        public int MaxStage { get; set; }

        public int CurrentStage { get; private set; }

        public void IncrementStage()
        {
            CurrentStage++;
            // Caps at MaxStage, so extra calls leave Progress at 1 and the last sprite shown.
            if (CurrentStage >= MaxStage)
            {
                CurrentStage = MaxStage;
            }
            Progress = (float)CurrentStage / MaxStage;
            // With five sprites and MaxStage 90, one increment gives Progress 1/90 and index
            // (int)(4 × 0.011) = 0, which is bumped to 1 below; 45 gives 2 and 90 gives 4.
            var stage = (int)((_Stages.Length - 1) * Math.Abs(Progress));

            if (Progress > 0 && stage == 0)
            {
                // Progress is positive inside this branch, so any partial fill shows sprite 1
                // instead of the empty sprite 0.
                stage = Progress == 0 ? 0 : 1;
            }
            for (var i = 0; i < _Stages.Length; i++)
            {
                _Stages[i].Visible = i == stage;
            }
        }

        public void Reset()
        {
            Progress = 0;
            CurrentStage = 0;
            var stage = (int)((_Stages.Length - 1) * Math.Abs(Progress));
            if (Progress > 0 && stage == 0)
            {
                stage = Progress == 0 ? 0 : 1;
            }
            for (var i = 0; i < _Stages.Length; i++)
            {
                _Stages[i].Visible = i == stage;
            }
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }
    }
}
