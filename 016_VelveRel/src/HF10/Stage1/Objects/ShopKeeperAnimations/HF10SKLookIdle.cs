/*
 * Plays a shopkeeper idle in which the head animation runs forward, holds for a configured time,
 * then runs backward and reports completion. Play moves the shared anchor and shows the sprites,
 * then chains end actions with a grouped timed callback. Stop halts playback, restores a positive
 * Fps and clears the actions and any pending callback, so it can interrupt the sequence at any
 * stage.
 */
namespace HF10.Stage1.Objects.ShopKeeperAnimations
{
    using HF10.Stage1.Interfaces;
    using Kraken.Core.Assets.PackageData;
    using Kraken.Core.Events;
    using Kraken.Core.GameLogic;
    using Kraken.Core.Graphics.Sprites;
    using Kraken.Core.Layout;
    using OpenTK;
    using System;

    [ObjectTag("HF10SKLookIdle")]
    public sealed class HF10SKLookIdle : CustomObject, IShopKeeperIdleAnimation
    {
        private const string CALLBACKS = "HF10SKLookIdle_Callbacks";
        private readonly Anchor _ShopKeeperAnchor;
        private readonly Vector2 _LookPosition;
        private readonly Sprite _BodySprite;
        private readonly AnimSprite _HeadAnim;
        private readonly Single _LookDuration;

        public string Key { get; private set; }
        public Action CompleteAction { get; set; }
        public Single DurationInSeconds { get; private set; }

        public HF10SKLookIdle(ParsedPackage package) : base(package)
        {
            _ShopKeeperAnchor = Anchor.GetAnchorByName(this.GetValue<String>("AnchorName"));

            _LookPosition = this.GetValue<Vector2>("LookPosition");
            _BodySprite = this.Get<Sprite>(this.Name + "-BodySprite");
            _HeadAnim = this.Get<AnimSprite>(this.Name + "-HeadAnim");
            _LookDuration = this.GetValue<Single>("LookDuration");
            DurationInSeconds = this.GetValue<Single>("DurationInSeconds");

            // Strips the prefix from the object name, so "HF10ShopKeeper-Look" gives a Key of
            // "Look".
            Key = this.Name.Replace("HF10ShopKeeper-", "");
        }

        public void Play()
        {
            _ShopKeeperAnchor.Offset = _LookPosition;
            _BodySprite.Visible = true;

            // Rewinding to frame 0 makes the forward pass start from the first frame.
            _HeadAnim.CurrentFrame = 0;
            _HeadAnim.Visible = true;
            _HeadAnim.AddEndAction((anim) =>
            {
                new TimedCallback(TimeSpan.FromSeconds(_LookDuration),
                    () =>
                    {
                        // A negative Fps plays the head backward; the reverse end action negates
                        // it again, so the next Play runs forward.
                        _HeadAnim.Fps *= -1;
                        _HeadAnim.AddEndAction((animReverse) =>
                        {
                            _HeadAnim.Fps *= -1;
                            this.CompleteAction?.Invoke();
                        }, true);
                        _HeadAnim.Playing = true;
                    },
                    CALLBACKS);
            }, true);


            _HeadAnim.Playing = true;
        }

        public void Stop()
        {
            _HeadAnim.Playing = false;
            // Handles a Stop during the reverse pass, before the end action has restored the sign.
            if (_HeadAnim.Fps < 0) _HeadAnim.Fps *= -1;
            _HeadAnim.RemoveAllFrameActions();
            _HeadAnim.RemoveEndActions();
            TimedCallbackManager.CancelGroup(CALLBACKS);
        }

        public override void Update(TimeSpan timeSinceLastUpdate) { }
    }
}
