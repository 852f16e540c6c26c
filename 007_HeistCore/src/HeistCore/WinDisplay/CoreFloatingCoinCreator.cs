/*
 * Spawns short-lived coin animations. Each Create copies a template sprite, places it at the given
 * offset from the creator's anchor, and tweens its alpha and vertical offset over the same
 * duration, disposing the copy when the offset tween ends. Live copies are tracked so Dispose can
 * cancel and dispose any still running. The value passed to Create is not used.
 */
using System.Collections.Generic;
using HeistCore.Interfaces.WinDisplay;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Glide;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Layout;
using OpenTK;

namespace HeistCore.WinDisplay
{
    [ObjectTag("CoreFloatingCoinCreator")]
    public sealed class CoreFloatingCoinCreator : CustomObject, IValueCreator
    {
        private readonly Sprite _CoinSprite;
        
        private readonly float _MoveDistance;
        private readonly float _TargetAlpha;
        private readonly float _TravelDuration;
        private readonly Anchor _Anchor;
        
        private readonly Tweener _Tweener = new Tweener(true);
        private readonly List<AnimSprite> _Coins = new List<AnimSprite>();

        /// <summary>
        /// Looks up parts by name: the anchor "&lt;Name&gt;-Anchor" and the sprite
        /// "&lt;Name&gt;-CoinAnim", plus three float values from the package.
        /// </summary>
        public CoreFloatingCoinCreator(ParsedPackage package) : base(package, true, false)
        {
            _Anchor = Anchor.GetAnchorByName(Name+"-Anchor", true);
            _CoinSprite = Get<AnimSprite>(Name+"-CoinAnim");
            _MoveDistance = GetValue<float>("MoveDistance");
            _TravelDuration = GetValue<float>("TravelDuration");
            _TargetAlpha = GetValue<float>("TargetAlpha");
        }

        public void Create(long value, Vector2 position, int z)
        {
            var coin = (AnimSprite)_CoinSprite.Copy();
            coin.ParentAnchor = _Anchor;
            coin.VerticalAlign = Sprite.VerticalAlignment.CENTER;
            coin.HorizontalAlign = Sprite.HorizontalAlignment.CENTER;
            coin.Offset = position;
            coin.Visible = true;
            coin.Z = z;
            
            _Coins.Add(coin);
            
            // Both tweens share one duration, but only the offset tween's completion removes the
            // coin. For example, a YOffset of 20 with MoveDistance 50 ends at 70.
            _Tweener.Tween(coin, new {Alpha=_TargetAlpha}, _TravelDuration);
            _Tweener.Tween(coin, new {YOffset=coin.YOffset+_MoveDistance}, _TravelDuration)
                    .OnComplete(()=> {
                                    coin.Dispose();
                                    _Coins.Remove(coin);
                                });

            coin.Restart();
        }
        
        public override void Dispose()
        {
            base.Dispose();

            // Each coin's tweens are cancelled before it is hidden and disposed, so its completion
            // handler is not left to dispose it later.
            foreach (var coin in _Coins)
            {
                _Tweener.TargetCancel(coin);
                coin.Playing = false;
                coin.Visible = false;
                coin.Dispose();
            }
            
            _Tweener.Dispose();
            _Coins.Clear();
        }

        public override void Update(System.TimeSpan timeSinceLastUpdate)
        {
        }
    }
}
