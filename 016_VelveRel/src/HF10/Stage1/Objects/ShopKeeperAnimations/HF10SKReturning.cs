/*
 * Starts the shopkeeper's return. Play snaps the shared anchor straight to the turning position
 * without a tween and shows the half-turn sprite. It then invokes CompleteAction once the
 * turn-sprite delay, in seconds, has passed. Stop cancels that pending callback and leaves the
 * anchor and the sprite where they are.
 */
namespace HF10.Stage1.Objects.ShopKeeperAnimations
{
    using HF10.Stage1.Interfaces;
    using Kraken.Core.Events;
    using Kraken.Core.Layout;
    using OpenTK;
    using System;
    using Kraken.Core.Graphics.Sprites;
    using Kraken.Core.Assets.PackageData;
    using Kraken.Core.GameLogic;

    [ObjectTag("HF10SKReturning")]
    public sealed class HF10SKReturning : CustomObject, IShopKeeperAnimation
    {
        /// <summary>
        /// The group name is a constant, so cancelling it affects the pending callbacks of every
        /// instance of this class.
        /// </summary>
        private const string CALLBACKS = "HF10SKReturning_Callbacks";
        private readonly Anchor _ShopKeeperAnchor;
        private readonly Sprite _TurnHalfSprite;
        private readonly Single _TurnSpriteDelay;
        private readonly Vector2 _TurningPosition;

        public string Key { get; }
        public Action CompleteAction { get; set; }


        public HF10SKReturning(ParsedPackage package) : base(package)
        {
            _ShopKeeperAnchor = Anchor.GetAnchorByName(this.GetValue<String>("AnchorName"));

            _TurnHalfSprite = this.Get<Sprite>(this.Name + "-TurnHalfSprite");
            _TurnSpriteDelay = this.GetValue<Single>("TurnSpriteDelay");
            _TurningPosition = this.GetValue<Vector2>("TurningPosition");

            Key = this.Name.Replace("HF10ShopKeeper-", "");
        }

        public void Play()
        {
            // The offset is assigned directly, so the jump to the turning position happens in a
            // single frame rather than being animated.
            _ShopKeeperAnchor.Offset = _TurningPosition;
            _TurnHalfSprite.Visible = true;

            new TimedCallback(TimeSpan.FromSeconds(_TurnSpriteDelay),
                () =>
                {
                    this.CompleteAction?.Invoke();
                },
                CALLBACKS);
        }

        public void Stop()
        {
            TimedCallbackManager.CancelGroup(CALLBACKS);
        }

        public override void Update(TimeSpan timeSinceLastUpdate) { }
    }
}
