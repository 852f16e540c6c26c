/*
 * Moves the shopkeeper into a peeking pose. Play makes the peek sprite visible and tweens the
 * shared anchor's Offset to the configured peek position over the configured duration. It invokes
 * CompleteAction when the tween finishes. Stop cancels that anchor tween but leaves sprite
 * visibility as it is.
 */
namespace HF10.Stage1.Objects.ShopKeeperAnimations
{
    using HF10.Stage1.Interfaces;
    using Kraken.Core.Assets.PackageData;
    using Kraken.Core.GameLogic;
    using Kraken.Core.Graphics;
    using Kraken.Core.Graphics.Sprites;
    using Kraken.Core.Layout;
    using OpenTK;
    using System;


    [ObjectTag("HF10SKPeeking")]
    public sealed class HF10SKPeeking : CustomObject, IShopKeeperAnimation
    {
        private readonly Anchor _ShopKeeperAnchor;
        private readonly Sprite _PeekSprite;
        private readonly Vector2 _PeekPosition;
        private readonly Single _MoveDuration;

        public string Key { get; }
        public Action CompleteAction { get; set; }

        private readonly Kraken.Core.Graphics.Glide.Tweener _Tweener = new Kraken.Core.Graphics.Glide.Tweener();


        public HF10SKPeeking(ParsedPackage package) : base(package)
        {
            _ShopKeeperAnchor = Anchor.GetAnchorByName(this.GetValue<String>("AnchorName"));

            _PeekPosition = this.GetValue<Vector2>("PeekPosition");
            _PeekSprite = this.Get<Sprite>(this.Name + "-PeekSprite");
            _MoveDuration = this.GetValue<Single>("MoveDuration");

            // The key is the object name without the "HF10ShopKeeper-" prefix; a name that lacks
            // the prefix is used unchanged.
            Key = this.Name.Replace("HF10ShopKeeper-", "");
        }

        public override void Update(TimeSpan timeSinceLastUpdate) { }

        public void Play()
        {
            _PeekSprite.Visible = true;
            _Tweener.Tween(_ShopKeeperAnchor, new { Offset = _PeekPosition }, _MoveDuration)
            .OnComplete(() =>
            {
                // Because of the null-conditional call, finishing the tween has no further effect
                // when no CompleteAction is assigned.
                this.CompleteAction?.Invoke();
            });
        }

        public void Stop()
        {
            _Tweener.TargetCancel(this._ShopKeeperAnchor);
        }
    }
}
