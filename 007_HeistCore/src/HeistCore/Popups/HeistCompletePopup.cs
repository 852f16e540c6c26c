/*
 * Shows the end-of-heist result: a banner, up to three stars, a counted credit reward, and a
 * button that collects the reward or exits. SetData must run before StartAnimatingIn, which throws
 * otherwise. PlayIntroAnimations chains the steps: the banner scales in, then the stars are
 * awarded on staggered tweens. A timed callback then starts the credit count and the star glints,
 * and the button becomes pressable once the count ends. Releasing the button dismisses the popup,
 * cancels every pending callback in CALLBACK_GROUP and hides all glints.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Common.Objects.Animations.Popups;
using Core.Interfaces.Core.Audio;
using Core.Interfaces.Core.Effects;
using Kraken.Core;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Input;
using Kraken.Core.Interfaces;
using Kraken.Core.Language;
using Kraken.Core.Layout;
using OpenTK;
using TimedCallback = Kraken.Core.Events.TimedCallback;
using TimedCallbackManager = Kraken.Core.Events.TimedCallbackManager;
using ValueCounter = Kraken.Core.SlotTemplate.Utils.ValueCounter;
using Core.Common;
using Core.Common.Helper;
using Kraken.Core.Audio;
using Kraken.Core.Graphics.Glide;

namespace HeistCore.Popups
{
    public sealed class HeistCompletePopup : BasePopup
    {
        /// <summary>
        /// Every TimedCallback here is created in this group, so Dismiss can cancel all pending
        /// star and glint callbacks with one call.
        /// </summary>
        private const string CALLBACK_GROUP = "Heist_LevelUp_Callbacks";

        protected override Rect HitBox { get; }

        private readonly ValueCounter _CountReward;
        private readonly Button _CollectButton;
        /// <summary>
        /// The exit label is used when no credits were won (zero or less), and the collect label
        /// otherwise; the transition list, the pulse tween and the pop-in all go through this
        /// selector.
        /// </summary>
        private TextPrinter ButtonText => _CreditsAwarded <= 0 ? _ExitText: _CollectText;
        private readonly TextPrinter _CollectText;
        private readonly TextPrinter _ExitText;
        private readonly TextPrinter _NoCoinsMessage;
        private readonly TextPrinter _RewardGameOverLabel;
        private readonly Sprite _RewardCoin;
        private readonly List<Sprite> _Stars = new List<Sprite>();
        private readonly List<ISoundEffect> _StarEffects = new List<ISoundEffect>();
        private readonly List<AnimSprite> _Splashes = new List<AnimSprite>();
        private readonly ISoundEffect _CountInSfx;
        private readonly ISoundEffect _MaxStarsSfx;
        private readonly ISoundEffect _AppearSfx;
        private readonly ISoundEffect _SuccessPressSound;
        private readonly ISoundEffect _FailedPressSound;
        private readonly ISoundEffect _SuccessSfx;
        private readonly ISoundEffect _FailedSfx;
        /// <summary>
        /// Uses the same credits test as ButtonText, so the result sound and the button label
        /// always agree.
        /// </summary>
        private ISoundEffect ResultSfx => _CreditsAwarded <= 0 ? _FailedSfx : _SuccessSfx;

        private long _StarsAwarded;
        private long _CreditsAwarded;
        private string _HeistName;
        private bool _DataAvailable = false;

        public HeistCompletePopup() : base(LayoutOrders.GetZValue("HeistCompleteBackground"), "HeistCompletePopup")
        {
            var container = Container.GetContainerByName("HeistCompleteContainer");
            HitBox = new Rect(container.Bounds);

            // Generate star stuff
            for (var i = 0; i < 3; i++)
            {
                // Star sprites and splashes use 1-based name suffixes, while the star sounds use
                // 0-based ones; index i in all three lists refers to the same star.
                _Stars.Add(GetObjectFromScene<Sprite>(string.Format("HeistCompleteStar{0}", i + 1)));
                _StarEffects.Add(this.Get<ISoundEffect>( string.Format("HeistComplete-Star{0}", i)));
                _Splashes.Add(GetObjectFromScene<AnimSprite>(string.Format("HeistCompleteSplash{0}", (i + 1))));
            }

            _CountReward = new ValueCounter(GetObjectFromScene<TextPrinter>("HeistCompleteRewardText"), Kraken.Core.Platform.Currency.SupportedRegion.CREDITS);

            _RewardGameOverLabel = this.Get<TextPrinter>("HeistCompleteRewardLabel");
            _NoCoinsMessage = this.Get<TextPrinter>(Name + "-NoCoinsMessage");

            _CollectButton = GetObjectFromScene<Button>("HeistCompleteRewardCollectButton");
            // Stays disabled until CountCredits finishes, so the reward cannot be collected
            // mid-animation.
            _CollectButton.InputEnabled = false;
            _CollectText = GetObjectFromScene<TextPrinter>("HeistCompleteCollectText");
            _ExitText = GetObjectFromScene<TextPrinter>("HeistCompleteExitText");

            _RewardCoin = this.Get<Sprite>("HeistCompleteRewardCoin");

            _CountInSfx = this.Get<ISoundEffect>("HeistComplete-CountInSfx");
            _MaxStarsSfx = this.Get<ISoundEffect>("HeistComplete-MaxStarsSfx");
            _AppearSfx = this.Get<ISoundEffect>( "HeistComplete-AppearSfx");
            _SuccessPressSound = this.Get<ISoundEffect>("HeistComplete-CollectPressSfx");
            _FailedPressSound = this.Get<ISoundEffect>(Name + "-FailedPressSound");
            _SuccessSfx = this.Get<ISoundEffect>("HeistComplete-SuccessSfx");
            _FailedSfx = this.Get<ISoundEffect>("HeistComplete-FailedSfx");

            // Glints start hidden; GlintCoin, AllStarsAwarded and Dismiss control them later.
            foreach (var glint in this.GetAll<IGlint>())
                glint.Visible = false;
        }

        /// <summary>
        /// Stars decide the label, the no-coins message and the coin visibility, while credits
        /// decide the button label and the sounds. The stars value must be 0 to 3, because
        /// AwardStars indexes the three-element star, origin and splash lists with it.
        /// </summary>
        public void SetData(long stars, long credits, string heistName)
        {
            _StarsAwarded = stars;
            _CreditsAwarded = credits;
            _HeistName = heistName;
            _DataAvailable = true;

            // Assuming these are ready set up by now
            GetObjectFromScene<TextPrinter>("HeistCompleteTitleText").Text = _HeistName;
            _RewardGameOverLabel.Text = LanguageManager.GetString(stars > 0 ? "HeistCompleteRewardLabel" : "HeistCompleteGameOverLabel");

            _NoCoinsMessage.Visible = stars <= 0;

            _RewardCoin.Visible = _CountReward.Visible = stars > 0;
        }

        protected override List<IScalable> GetTransitionInObjects() {
            // Stars and the chosen button label are left out here because AwardStars and
            // CountCredits bring them in with their own animations.
            var scalables = GetTransitionObjects(false).Except(_Stars).ToList();
            scalables.Remove(ButtonText);
            return scalables;
        }

        protected override List<IScalable> GetTransitionOutObjects() {
            return GetTransitionObjects(true);
        }

        public override void StartAnimatingIn(bool fadeBg, Action onComplete = null)
        {
            // The intro sequence reads _StarsAwarded and _CreditsAwarded, so they must be set
            // before the popup is shown.
            if (!_DataAvailable)
                throw new Exception("Data has not been set, invoke SetData() before animating this popup");

            base.StartAnimatingIn(fadeBg, onComplete);

            ResultSfx.Play();
            _AppearSfx.Play();
        }

        public override void OnStartScaleComplete()
        {
            base.OnStartScaleComplete();
            
            // Repeat(-1) with Reflect makes the button sprite and its label pulse between full
            // size and 0.95 for as long as the popup is shown.
            _Tweener.Tween(_CollectButton.CurrentSprite, new {
                X = 0.95f,
                Y = 0.95f
            }, 0.2f, 0f, true).Repeat(-1).Reflect();

            // Unlocked so the label can take its own scale tween; Dismiss locks the collect label
            // again.
            ButtonText.ContainerLocked = false;
            _Tweener.Tween(ButtonText, new {
                X = 0.95f,
                Y = 0.95f
            }, 0.2f, 0f, true).Repeat(-1).Reflect();
        }

        protected override void PlayIntroAnimations(Action onComplete) {
            BringInBanner(() => {
                // The coin glints only when a reward is shown, that is, when stars > 0.
                if (_RewardCoin.Visible && _StarsAwarded > 0)
                    GlintCoin();

                AwardStars(onComplete);
            });
        }

        private void BringInBanner(Action onComplete) {
            var banner = GetObjectFromScene<Sprite>("HeistCompleteBanner");
            banner.Scale = 0f;
            banner.Visible = true;
            // Scales the banner from a point above the top of the screen, so it appears to drop
            // in; the elastic tween lasts 1s after a 0.5s delay.
            SetWorldScaleOrigin(new Vector2(960f, -100f), banner);
            _Tweener.Tween(banner, new {
                X = 1f,
                Y = 1f,
            }, 1f, 0.5f, true).Ease(Ease.ElasticOut).OnComplete(onComplete);
        }

        private void GlintCoin() {
            var glint = this.Get<IGlint>("Coin_Glint");
            glint.Visible = true;
            glint.ShouldFade = true;
            glint.Start();
        }

        private void AwardStars(Action onComplete) {
            var starScaleTime = 0.09f;
            var gapTime = 0.11f;

            // Waits for the last star's delay plus its scale time, plus 0.1s of slack. For 3
            // stars: 0.1 + 0.09 + 0.33 = 0.52s; the last star starts at 0.22s and ends at 0.31s.
            var timeForAll = 0.1f + starScaleTime + (gapTime * _StarsAwarded);

            // Each star grows from a point 300 units above it, with the outer stars offset 200
            // units sideways.
            var starOrigins = new[] {_Stars[0].Position + new Vector2(-200f, -300f), _Stars[1].Position + new Vector2(0f, -300f), _Stars[2].Position + new Vector2(200f, -300f)};

            for (var i = 0; i < _StarsAwarded; i++) {
                var star = _Stars[i];
                star.Scale = 0f;
                star.Visible = true;
                SetWorldScaleOrigin(starOrigins[i], star);
                // The index is copied so each completion lambda keeps its own index rather than
                // the loop variable.
                var i1 = i;
                _Tweener.Tween(star, new {
                    X = 1f,
                    Y = 1f
                }, starScaleTime, i * gapTime, true).OnComplete(() => {
                    _StarEffects[i1].Play();
                    StarAwarded(i1);
                });
            }

            // Fires on a timer rather than from the last tween, so the next step also runs when no
            // stars are awarded (timeForAll is 0.19s then).
            new TimedCallback(TimeSpan.FromSeconds(timeForAll), () => {
                AllStarsAwarded(onComplete);
            }, CALLBACK_GROUP);
        }

        private void StarAwarded(int starIndex) {
            var split = _Splashes[starIndex];
            split.Playing = true;
            split.Visible = true;
        }

        private void AllStarsAwarded(Action onComplete) {
            // Started first, so the count and the glint scheduling below begin together.
            CountCredits(onComplete);

            var starGlints = new List<IGlint>();

            for (var i = 0; i < _StarsAwarded; i++) {
                // Each awarded star has three glints, named with a 0-based star index and a
                // 0-based glint index.
                for (var j = 0; j < 3; j++) {
                    starGlints.Add(this.Get<IGlint>(string.Format("Star_{0}_Glint_{1}", i, j)));
                }
            }

            // The glints are shuffled so they do not light up in star order.
            starGlints.ShuffleThis(DisplayRandom);

            for (var i = 0; i < starGlints.Count; i++) {
                var glint = starGlints[i];
                // The delay grows with the shuffled position, scaled by a random factor drawn per
                // glint. For example, if Next returns 1 when i = 2, the delay is (1 + 2) / 10 * 2
                // = 0.6s.
                new TimedCallback(TimeSpan.FromSeconds(((DisplayRandom.Next(4) + 2) / 10f) * i), () => {
                    glint.Visible = true;
                    glint.Start();
                }, CALLBACK_GROUP);
            }
        }

        private void CountCredits(Action onComplete) {
            // Enables and wires the button and pops in the button and its label; onComplete fires
            // when the label's pop-in ends, which finishes the intro.
            Action CreditCountIn = () => {
                _CollectButton.InputEnabled = true;
                _CollectButton.OnRelease += CollectOnOnRelease;
                _CollectButton.OnPress += _CollectButton_OnPress;
                PopIn(_CollectButton, 0f, 1f);
                PopIn(ButtonText, 0f, 1f, onComplete);
            };

            // With no credits there is nothing to count, so the button appears at once.
            if (_CreditsAwarded == 0)
            {
                CreditCountIn();
                return;
            }
            
            _CountReward.SetFormat(r => $"{(long) r:N0}");
            // The count runs longer for more stars: 3 stars give a 5s count.
            var timespan = TimeSpan.FromSeconds(_StarsAwarded + 2);
            _CountReward.CountToValue(new Kraken.Core.Platform.Currency(_CreditsAwarded), timespan, () => {
                // Stops the count-in sound looping once the counter reaches its target.
                _CountInSfx.Looping = false;
                CreditCountIn();
            });
            _CountInSfx.Play();
        }

        /// <summary>
        /// A different sound plays on press depending on whether credits were won.
        /// </summary>
        private void _CollectButton_OnPress(ClickableObject obj)
        {
            if (_CreditsAwarded > 0)
            {
                _SuccessPressSound?.Play();
            }
            else
            {
                _FailedPressSound?.Play();
            }
        }

        private void CollectOnOnRelease(ClickableObject obj) {
            // Input is disabled first so a second release cannot call Dismiss again.
            _CollectButton.InputEnabled = false;
            Dismiss();
            // Fades the result sound to silence over 0.2s instead of cutting it off.
            _Tweener.Tween(ResultSfx, new {Volume = 0}, 0.2f, 0f);
        }

        public override bool OnMousePress(int id, Vector2 position, out bool shouldConsume, object data = null)
        {
            // Every press is marked as consumed, and the method itself returns false.
            shouldConsume = true;
            return false;
        }

        public override void Dismiss(Action<BasePopup> onComplete = null)
        {
            _CollectText.ContainerLocked = true;
            base.Dismiss(onComplete);
            // Cancels any star or glint callbacks still pending so they cannot fire after
            // dismissal.
            TimedCallbackManager.CancelGroup(CALLBACK_GROUP, false);

            foreach (var glint in this.GetAll<IGlint>())
                glint.Visible = false;
        }

        /// <summary>
        /// Nothing happens per frame; all motion comes from tweens and timed callbacks.
        /// </summary>
        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }
    }
}
