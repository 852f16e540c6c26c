/*
 * Shows the raised maximum bet as a level-up reward when the stake changes say the maximum
 * changed. It takes a label, a value printer and a container from the package and sends scale and
 * scale origin to both printers. SetData fills only the value text, and dismissal has nothing to
 * clean up.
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
    [ObjectTag("MaxBetLevelUpReward")]
    public sealed class MaxBetLevelUpReward : CustomObject, ILevelUpReward {
        private readonly TextPrinter    _Label;
        private readonly TextPrinter    _StakeText;

        /// <summary>
        /// Cached for the getters, which do not read the printers back; Scale reports only the X
        /// part.
        /// </summary>
        private Vector2                 _Scale = Vector2.One;
        private Vector2                 _ScaleOrigin;

        public Container RewardContainer { get; }

        public Vector2 ScaleOrigin {
            get { return _ScaleOrigin; }
            set {
                _ScaleOrigin = value;
                _Label.ScaleOrigin = value;
                _StakeText.ScaleOrigin = value;
            }
        }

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

        public MaxBetLevelUpReward(ParsedPackage package) : base(package, true, true) {
            _Label = Get<TextPrinter>("MaxBetLevelUpRewardLabelTextPrinter");
            _StakeText = Get<TextPrinter>("MaxBetLevelUpRewardValueTextPrinter");
            RewardContainer = Get<Container>("MaxBetLevelUpRewardContainer");
        }

        public bool IsRequired(LevelUpData data) {
            // Missing stake changes mean no reward; the null check comes first, so
            // StakesMaxChanged is read only when the changes exist.
            return data.StakeChangesData != null && data.StakeChangesData.StakesMaxChanged;
        }

        public void SetData(LevelUpData data) {
            // Reads data.Stakes, not the stake changes, so Stakes must be set whenever IsRequired
            // is true. N0 adds group separators and drops decimals in the current culture, e.g.
            // 25000 prints as 25,000 under en-US, while the prefix before the plus sign is kept as
            // it stands.
            _StakeText.Text = $"!#E6C66BFF+ {data.Stakes.MaxBet:N0}";
        }

        public override void Update(TimeSpan timeSinceLastUpdate) {
        }

        public void SetWorldScaleOrigin(Vector2 worldOrigin) {
            _Label.SetWorldScaleOrigin(worldOrigin);
            _StakeText.SetWorldScaleOrigin(worldOrigin);
        }

        private void SetScale(Vector2 scale) {
            _Scale = scale;
            _Label.ScaleX = scale.X;
            _Label.ScaleY = scale.Y;
            _StakeText.ScaleX = scale.X;
            _StakeText.ScaleY = scale.Y;
        }

        /// <summary>
        /// The reward runs no animation, so dismissal needs no cleanup.
        /// </summary>
        public void OnDismiss() { }
    }
}
