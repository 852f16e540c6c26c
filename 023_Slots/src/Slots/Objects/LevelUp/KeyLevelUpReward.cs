/*
 * Shows a key reward on the level-up screen whenever the level-up data reports keys received. The
 * package supplies the container, a sprite and a label printer, and a glint player is started when
 * data is set and stopped on dismissal. Scale and scale origin writes go to both the sprite and
 * the label, so they stay in step. LevelUpRewardsHolder drives it through IsRequired, SetData,
 * scaling and OnDismiss.
 */
using System;
using Kraken.Core.Assets.PackageData;
using Core.Data.Server.User;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Layout;
using Core.Common.Helper;
using Core.Interfaces.Slots.LevelUp;
using OpenTK;

namespace Slots.Objects.LevelUp {
    [ObjectTag("KeyLevelUpReward")]
    public sealed class KeyLevelUpReward : CustomObject, ILevelUpReward {
        private readonly Sprite             _RewardGraphics;
        private readonly TextPrinter        _RewardLabel;
        private readonly IGlintPlayer       _GlintPlayer;

        /// <summary>
        /// Starts at one on both axes; the getters report this cached value and do not read it back
        /// from the sprite or label.
        /// </summary>
        private Vector2                     _Scale = Vector2.One;
        private Vector2                     _ScaleOrigin;

        public Container RewardContainer { get; }

        public Vector2 ScaleOrigin {
            get { return _ScaleOrigin; }
            set {
                _ScaleOrigin = value;
                _RewardGraphics.ScaleOrigin = value;
                _RewardLabel.ScaleOrigin = value;
            }
        }

        /// <summary>
        /// Reads only the X component, so after ScaleY is set on its own this no longer describes
        /// the vertical scale.
        /// </summary>
        public float Scale {
            get { return _Scale.X; }
            set { SetScale(new Vector2(value, value)); }
        }

        public float ScaleX {
            get { return _Scale.X; }
            set { SetScale(new Vector2(value, _Scale.Y)); }
        }

        public float ScaleY {
            get { return _Scale.Y; }
            set { SetScale(new Vector2(_Scale.X, value)); }
        }

        public KeyLevelUpReward(ParsedPackage package) : base(package, true, true) {
            _GlintPlayer = Get<IGlintPlayer>();
            RewardContainer = Get<Container>("KeyLevelUpRewardContainer");
            _RewardGraphics = Get<Sprite>("KeyLevelUpRewardGraphic");
            _RewardLabel = Get<TextPrinter>("KeyLevelUpRewardLabelTextPrinter");
        }

        private void SetScale(Vector2 scale) {
            _Scale = scale;
            _RewardGraphics.ScaleX = scale.X;
            _RewardGraphics.ScaleY = scale.Y;
            _RewardLabel.ScaleX = scale.X;
            _RewardLabel.ScaleY = scale.Y;
        }

        public bool IsRequired(LevelUpData data) {
            // Zero or negative counts keep this reward out of the holder's active rewards.
            return data.KeysReceived > 0;
        }

        public void SetData(LevelUpData data) {
            var label = Get<TextPrinter>("KeyLevelUpRewardLabelTextPrinter");
            // The label's current text acts as a format template filled with the key count, e.g.
            // "{0}" with 3 becomes "3". The result replaces the template, so a later call finds no
            // placeholder and leaves the first count in place; null text gives an empty label.
            label.Text = string.Format(label.Text ?? "", data.KeysReceived);
            _GlintPlayer.Play();
        }

        public void SetWorldScaleOrigin(Vector2 worldOrigin) {
            _RewardGraphics.SetWorldScaleOrigin(worldOrigin);
            _RewardLabel.SetWorldScaleOrigin(worldOrigin);
        }

        public void OnDismiss() {
            // Ends the glint chain started in SetData.
            _GlintPlayer.Stop();
        }

        public override void Update(TimeSpan timeSinceLastUpdate) {
        }
    }
}
