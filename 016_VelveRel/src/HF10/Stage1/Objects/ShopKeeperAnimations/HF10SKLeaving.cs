/*
 * Plays the shopkeeper walking away. Play shows a half-turn sprite, swaps to a full-turn sprite
 * after a configured delay, then tweens the shared shopkeeper anchor's Offset to an off-screen
 * position and invokes CompleteAction when that tween ends. All tuning values are read from the
 * object's package in the constructor. Stop cancels both the pending delay callback and the anchor
 * tween, which halts the sequence at whatever stage it has reached.
 */
namespace HF10.Stage1.Objects.ShopKeeperAnimations
{
    using HF10.Stage1.Interfaces;
    using Kraken.Core.Assets.PackageData;
    using Kraken.Core.Events;
    using Kraken.Core.GameLogic;
    using Kraken.Core.Graphics;
    using Kraken.Core.Graphics.Sprites;
    using Kraken.Core.Layout;
    using OpenTK;
    using System;


    [ObjectTag("HF10SKLeaving")]
    public sealed class HF10SKLeaving : CustomObject, IShopKeeperAnimation
    {
        /// <summary>
        /// The group name is shared by every instance of this class, so Stop on one instance
        /// cancels the pending turn callbacks of all of them.
        /// </summary>
        private const string CALLBACKS = "HF10SKLeaving_Callbacks";
        private readonly Anchor _ShopKeeperAnchor;
        private readonly Sprite _TurnHalfSprite;
        private readonly Sprite _TurnFullSprite;
        private readonly float _TurnSpriteDelay;
        private readonly Vector2 _OffScreenPosition;
        private readonly float _LeaveDuration;

        public string Key { get; private set; }
        public Action CompleteAction { get; set; }

        private readonly Kraken.Core.Graphics.Glide.Tweener _Tweener = new Kraken.Core.Graphics.Glide.Tweener();


        public HF10SKLeaving(ParsedPackage package) : base(package)
        {
            _ShopKeeperAnchor = Anchor.GetAnchorByName(this.GetValue<String>("AnchorName"));

            _TurnHalfSprite = this.Get<Sprite>(this.Name + "-TurnHalfSprite");
            _TurnFullSprite = this.Get<Sprite>(this.Name + "-TurnFullSprite");
            _TurnSpriteDelay = this.GetValue<Single>("TurnSpriteDelay");

            _OffScreenPosition = this.GetValue<Vector2>("FinalPosition");
            _LeaveDuration = this.GetValue<Single>("MoveDuration");

            // The key is the name with its prefix removed; for example, a name of
            // "HF10ShopKeeper-Leaving" gives the key "Leaving".
            Key = this.Name.Replace("HF10ShopKeeper-", "");
        }


        public override void Update(TimeSpan timeSinceLastUpdate) { }

        public void Play()
        {
            // Sprite visibility is set first so that a replay starts from the half-turn pose, even
            // if the full-turn sprite is still showing from an earlier run.
            _TurnFullSprite.Visible = false;
            _TurnHalfSprite.Visible = true;

            new TimedCallback(TimeSpan.FromSeconds(_TurnSpriteDelay),
                () =>
                {

                    _TurnHalfSprite.Visible = false;
                    _TurnFullSprite.Visible = true;

                    _Tweener.Tween(_ShopKeeperAnchor, new { Offset = _OffScreenPosition }, _LeaveDuration)
                        .OnComplete(() =>
                        {
                            this.CompleteAction?.Invoke();
                        });
                },
                CALLBACKS);
        }

        public void Stop()
        {
            TimedCallbackManager.CancelGroup(CALLBACKS);
            _Tweener.TargetCancel(this._ShopKeeperAnchor);
        }

    }
}
