/*
 * Shows the shopkeeper standing up. Play makes the standing sprite visible and, after the
 * configured delay in seconds, invokes CompleteAction. Stop cancels that pending callback.
 */
namespace HF10.Stage1.Objects.ShopKeeperAnimations
{
    using HF10.Stage1.Interfaces;
    using Kraken.Core.Events;
    using Kraken.Core.Layout;
    using Kraken.Core.Graphics.Sprites;
    using System;
    using Kraken.Core.Assets.PackageData;
    using Kraken.Core.GameLogic;

    [ObjectTag("HF10SKStanding")]
    public sealed class HF10SKStandingUp : CustomObject, IShopKeeperAnimation
    {
        /// <summary>
        /// The group name is shared by all instances, so one Stop cancels every pending completion
        /// callback from this class.
        /// </summary>
        private const string CALLBACKS = "HF10SKStandingUp_Callbacks";
        private readonly Anchor _ShopKeeperAnchor;
        private readonly Sprite _StandingSprite;
        private readonly Single _CompleteDelay;

        public string Key { get; }
        public Action CompleteAction { get; set; }


        public HF10SKStandingUp(ParsedPackage package) : base(package)
        {
            _ShopKeeperAnchor = Anchor.GetAnchorByName(this.GetValue<String>("AnchorName"));

            _StandingSprite = this.Get<Sprite>(this.Name + "-StandingSprite");
            _CompleteDelay = this.GetValue<Single>("CompleteDelay");

            // For example, a name of "HF10ShopKeeper-Standing" gives the key "Standing".
            Key = this.Name.Replace("HF10ShopKeeper-", "");
        }

        public void Play()
        {
            _StandingSprite.Visible = true;

            new TimedCallback(TimeSpan.FromSeconds(_CompleteDelay),
                () =>
                {
                    // When no handler is set, the delay passes without any effect.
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
