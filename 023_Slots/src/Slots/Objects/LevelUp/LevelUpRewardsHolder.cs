/*
 * Chooses and lays out the level-up rewards. Each reward found in the package is asked whether the
 * data needs it; those that do get the data, are shown at zero scale and join the active list.
 * PositionRewards places the active rewards' containers in a row inside the holder container, so
 * it must run after SetRewardData. Scale, scale origin and dismissal reach only the active
 * rewards.
 */
using System;
using System.Collections.Generic;
using Kraken.Core.Assets.PackageData;
using Core.Data.Server.User;
using Kraken.Core.GameLogic;
using Kraken.Core.Layout;
using Core.Interfaces.Core;
using Core.Interfaces.Slots.LevelUp;
using OpenTK;

namespace Slots.Objects.LevelUp {
    [ObjectTag("LevelUpRewardsHolder")]
    public sealed class LevelUpRewardsHolder : CustomObject, ILevelUpRewardsHolder {
        /// <summary>
        /// Filled by SetRewardData and the only rewards that the scale, origin and dismiss calls
        /// reach.
        /// </summary>
        private readonly List<ILevelUpReward>   _ActiveRewards = new List<ILevelUpReward>();
        private readonly float                  _RewardGap;
        private readonly Container               _RewardContainer;
        private readonly List<ILevelUpReward>   _PossibleRewards;
        private readonly Vector2                _StartOffset;
        private Vector2                         _Scale = Vector2.One;
        private Vector2                         _ScaleOrigin;

        /// <summary>
        /// Each scale setter caches the value and forwards it to the current active rewards only,
        /// so rewards activated later do not get it.
        /// </summary>
        public float Scale {
            get { return _Scale.X; }
            set {
                _Scale = new Vector2(value, value);
                foreach (var reward in _ActiveRewards) {
                    reward.Scale = value;
                }
            }
        }

        public float ScaleX {
            get { return _Scale.X; }
            set {
                _Scale = new Vector2(value, _Scale.Y);
                foreach (var reward in _ActiveRewards) {
                    reward.ScaleX = value;
                }
            }
        }

        public float ScaleY {
            get { return _Scale.Y; }
            set {
                _Scale = new Vector2(_Scale.X, value);
                foreach (var reward in _ActiveRewards) {
                    reward.ScaleY = value;
                }
            }
        }

        public Vector2 ScaleOrigin {
            get { return _ScaleOrigin; }
            set {
                _ScaleOrigin = value;
                foreach (var reward in _ActiveRewards) {
                    reward.ScaleOrigin = value;
                }
            }
        }

        public LevelUpRewardsHolder(ParsedPackage package) : base(package, true, true) {
            _RewardGap = GetValue<float>("RewardGap");
            _StartOffset = GetValue<Vector2>("StartOffset");
            _RewardContainer = Get<Container>("LevelUpRewardsContainer");
            _PossibleRewards = GetAll<ILevelUpReward>();
        }

        public void SetWorldScaleOrigin(Vector2 worldOrigin) {
            // Stores the world origin in the field the ScaleOrigin getter returns, but hands it to
            // the rewards through SetWorldScaleOrigin rather than their ScaleOrigin.
            _ScaleOrigin = worldOrigin;
            foreach (var reward in _ActiveRewards) {
                reward.SetWorldScaleOrigin(worldOrigin);
            }
        }

        public void SetRewardData(LevelUpData data) {
            foreach (var reward in _PossibleRewards) {
                if (!reward.IsRequired(data)) { continue; }

                reward.SetData(data);
                reward.Visible = true;
                // Starts at zero scale, so a later Scale write is needed to make the reward
                // appear.
                reward.Scale = 0;
                _ActiveRewards.Add(reward);
            }
        }

        /// <summary>
        /// Positions rewards displayed on the rewards holder in their prefferred position
        /// </summary>
        public void PositionRewards() {
            switch (_ActiveRewards.Count) {
                case 1:
                    // Centred horizontally; e.g. a holder 600 wide and a reward 200 wide give an x
                    // offset of 300 - 100 = 200 from the top-left anchor.
                    _ActiveRewards[0].RewardContainer.Offset = _RewardContainer.TopLeftAnchor.Position + new Vector2(_RewardContainer.Width / 2 - _ActiveRewards[0].RewardContainer.Width / 2, 0);
                    break;
                case 2:
                    // Both rewards start centred, then the first moves left and the second right
                    // by half its width plus RewardGap. With a holder 600 wide, rewards 200 wide
                    // and a gap of 20, they land at 80 and 320, which leaves twice RewardGap
                    // between them.
                    _ActiveRewards[0].RewardContainer.Offset = _RewardContainer.TopLeftAnchor.Position + new Vector2(_RewardContainer.Width / 2 - _ActiveRewards[0].RewardContainer.Width / 2, 0);
                    _ActiveRewards[0].RewardContainer.Offset -= new Vector2(_ActiveRewards[0].RewardContainer.Width / 2 + _RewardGap, 0);
                    
                    _ActiveRewards[1].RewardContainer.Offset = _RewardContainer.TopLeftAnchor.Position + new Vector2(_RewardContainer.Width / 2 - _ActiveRewards[1].RewardContainer.Width / 2, 0);
                    _ActiveRewards[1].RewardContainer.Offset += new Vector2(_ActiveRewards[1].RewardContainer.Width / 2 + _RewardGap, 0);
                    break;
                default:
                    // Zero rewards, or three or more, run left to right from StartOffset, each
                    // placed one width plus RewardGap after the last; with zero rewards nothing
                    // moves.
                    var position = _RewardContainer.TopLeftAnchor.Position + _StartOffset;
                    foreach (var reward in _ActiveRewards) {
                        reward.RewardContainer.Offset = position;
                        position += new Vector2(reward.RewardContainer.Width + _RewardGap, 0);
                    }
                    break;
            }
        }

        public override void Update(TimeSpan timeSinceLastUpdate) {
        }

        public void OnDismiss() {
            foreach (var reward in _ActiveRewards) {
                // Each active reward does its own cleanup, such as stopping a glint.
                reward.OnDismiss();
            }
        }
    }
}
