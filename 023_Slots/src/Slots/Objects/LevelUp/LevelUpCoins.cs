/*
 * Flies a fixed number of coin copies from a template along a spline to a target, ending each
 * flight with a splash and an arrival sound that is kept to at most one per interval. The
 * constructor builds NumberOfCoins coin and splash copies once; StartAnimation resets them and
 * launches staggered tweens. Registered listeners get OnInitialTransferComplete when the first
 * coin lands and OnSplineAnimationComplete when the last splash ends. Update only counts time
 * since the last sound while coins are moving, and each landing reads that count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.Graphics.Glide;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Layout;
using Core.Common.Objects.Splines;
using Core.Interfaces.Core.Audio;
using Core.Interfaces.Slots.LevelUp;
using OpenTK;

namespace Slots.Objects.LevelUp {
    [ObjectTag("LevelUpCoins")]
    public sealed class LevelUpCoins : CustomObject, ILevelUpCoins {
        private readonly Tweener                                _Tweener = new Tweener();
        private readonly List<ILevelUpCoinListener>             _Listeners = new List<ILevelUpCoinListener>();
        private readonly float                                  _CoinScale;
        private readonly float                                  _TravelTime;
        private readonly float                                  _SpawnTime;
        private readonly ISoundEffect[]                         _CoinArriveSounds;
        private readonly AnimSprite[]                           _CollectingCoins;
        private readonly AnimSprite[]                           _CoinSplash;
        private readonly Spline                                 _CoinSpline;
        private readonly TimeSpan                               _CoinSoundInterval;

        /// <summary>
        /// Grows in Update and is reset to zero whenever an arrival sound plays.
        /// </summary>
        private TimeSpan                                        _TimeSinceLastCoinSound;
        /// <summary>
        /// Position in _CoinArriveSounds, wrapping back to zero after the last entry.
        /// </summary>
        private int                                             _SoundIndex;
        private bool                                            _AnimatingCoins;

        public LevelUpCoins(ParsedPackage package) : base(package, true, false) {
            _CoinScale          = GetValue<float>("CoinScale");

            _CollectingCoins    = new AnimSprite[GetValue<int>("NumberOfCoins")];
            _CoinSplash         = new AnimSprite[_CollectingCoins.Length];

            _TravelTime         = GetValue<float>("TravelTime");
            _SpawnTime          = GetValue<float>("SpawnTime");
            _CoinSpline         = Get<Spline>();

            var coin            = Get<AnimSprite>("LevelUpCoinTemplate");
            // Half a coin's size at its final scale. Adding it to each splash position places the
            // splash centre at the target plus this offset; e.g. target (100,100), a 40x40 splash
            // and a 20x20 coin at scale 2 give position 100 - 20 + 20 = (100,100).
            var coinOffset      = (coin.Size * _CoinScale) * 0.5f;
            var coinSplash      = Get<AnimSprite>("LevelUpSplashEffect");
            // Sounds are found by a name substring, in the order GetAll returns them.
            _CoinArriveSounds   = GetAll<ISoundEffect>().Where(s => s.Name.Contains("CoinArriveSound")).ToArray();
            _CoinSoundInterval  = TimeSpan.FromSeconds(GetValue<float>("CoinSoundInterval"));

            // The target is read once, so the splashes keep this position even if the anchor moves
            // later.
            var coinTargetPosition = Get<Anchor>("CoinTargetAnchor").GetAbsolutePosition();
            for (var i = 0; i < _CollectingCoins.Length; i++) {
                // Copies are added as children and stay hidden until StartAnimation shows them.
                Add(_CollectingCoins[i] = coin.Copy() as AnimSprite);
                _CollectingCoins[i].Name = $"CoinCollect-{i}";
                _CollectingCoins[i].Visible = false;

                Add(_CoinSplash[i] = coinSplash.Copy() as AnimSprite);
                _CoinSplash[i].Name = $"CoinSplash-{i}";
                _CoinSplash[i].Visible = false;
                _CoinSplash[i].Position = coinTargetPosition - (_CoinSplash[i].Size * 0.5f) + coinOffset;
            }

            // The template drops one Z step only after copying, so the copies keep its earlier Z.
            coin.Z -= 1;
        }

        public override void Update(TimeSpan timeSinceLastUpdate) {
            // Sound timing runs only while coins are in flight.
            if (!_AnimatingCoins) { return; }

            _TimeSinceLastCoinSound += timeSinceLastUpdate;
        }

        /// <inheritdoc />
        /// <summary>
        /// Animates the copies of the coin template along a spline
        /// to juice up the visual element of the reward
        /// </summary>
        public void StartAnimation() {
            var coinTemplate = Get<AnimSprite>("LevelUpCoinTemplate");
            // The last splash finishing marks the end of the whole sequence.
            _CoinSplash.Last().AddEndAction(OnAnimationComplete, false);

            _TimeSinceLastCoinSound = TimeSpan.Zero;
            
            foreach (var node in _CoinSpline.Nodes.OfType<SwaySplineNode>()) {
                node.Swaying = true;
            }
            
            for (var i = 0; i < _CollectingCoins.Length; i++) {
                //...Set the new coins position to the position of the template
                var newCoin = _CollectingCoins[i];
                // Each copy restarts from the template's position and frame, so every run begins
                // from the same state.
                newCoin.Position = coinTemplate.Position;
                newCoin.Scale = 1f;
                newCoin.CurrentFrame = coinTemplate.CurrentFrame;

                newCoin.Visible = true;

                newCoin.Playing = true;
                AnimateCoin(i, newCoin, coinTemplate);
            }

            // Turns on the sound timer in Update; OnAnimationComplete turns it off.
            _AnimatingCoins = true;
        }

        public void RegisterListener(ILevelUpCoinListener listener) {
            // Duplicates are ignored, so a listener hears each event once.
            if (_Listeners.Contains(listener)) { return; }

            _Listeners.Add(listener);
        }

        public void DeregisterListener(ILevelUpCoinListener listener) {
            if (!_Listeners.Contains(listener)) { return; }

            _Listeners.Remove(listener);
        }

        /// <summary>
        /// Animates the provided sprite along the coin spline to the coin target.
        /// </summary>
        private void AnimateCoin(int i, AnimSprite coinToAnimate, AnimSprite originalCoin) {
            // Used by the callbacks below to pick this coin's splash and to spot the first and
            // last coin.
            var finalIndex = i;
            coinToAnimate.Scale = originalCoin.ScaleX;
            // Coin i starts i * SpawnTime later and grows to CoinScale while it travels; e.g.
            // SpawnTime 0.1 and TravelTime 1 start coin 3 at 0.3 s and land it at 1.3 s.
            _Tweener.Tween(coinToAnimate, new { ScaleX = _CoinScale, ScaleY = _CoinScale }, _TravelTime, i * _SpawnTime);
            _Tweener.TravelNormalised(coinToAnimate, _CoinSpline, _CoinSpline.MaxT, _TravelTime, i * _SpawnTime)
                .OnBegin(() => {
                    coinToAnimate.CurrentFrame = originalCoin.CurrentFrame;
                    coinToAnimate.Playing = true;

                    // The template is hidden only once the last coin starts moving.
                    if (finalIndex < _CollectingCoins.Length - 1) { return; }
                    originalCoin.Visible = false;
                })
                .OnComplete(() => {
                    coinToAnimate.Visible = false;
                    coinToAnimate.Playing = false;
                    coinToAnimate.CurrentFrame = 1;
                    // This coin's splash restarts from frame 0 at the target.
                    _CoinSplash[finalIndex].CurrentFrame = 0;
                    _CoinSplash[finalIndex].Playing = true;
                    _CoinSplash[finalIndex].Visible = true;

                    // Landings closer together than CoinSoundInterval stay silent; sounds play in
                    // array order.
                    if (_TimeSinceLastCoinSound >= _CoinSoundInterval) {
                        _CoinArriveSounds[_SoundIndex++]?.Play();
                        _TimeSinceLastCoinSound = TimeSpan.Zero;

                        if (_SoundIndex > _CoinArriveSounds.Length - 1) {
                            _SoundIndex = 0;
                        }
                    }

                    // Only coin 0, the first to land, sends the first-transfer notice.
                    if (finalIndex != 0) { return; }
                    OnFirstCoinTransferred();
                });
        }

        private void OnFirstCoinTransferred() {
            // For example, 10 coins, SpawnTime 0.1 and TravelTime 1 give 0.1 * 8 + 1 = 1.8 seconds
            // passed to the listeners.
            var nextCallbackTime = TimeSpan.FromSeconds((_SpawnTime * (_CollectingCoins.Length - 2)) + _TravelTime);
            // Walking backwards lets a listener deregister itself during the call without any
            // other listener being skipped.
            for (var i = _Listeners.Count - 1; i >= 0; i--) {
                _Listeners[i].OnInitialTransferComplete(nextCallbackTime);
            }
        }

        private void OnAnimationComplete(AnimSprite anim) {
            // Stops the sound timer in Update.
            _AnimatingCoins = false;
            for (var i = _Listeners.Count - 1; i >= 0; i--) {
                _Listeners[i].OnSplineAnimationComplete();
            }
        }
        
        public override void Dispose() {
            base.Dispose();
            _Listeners.Clear();
            _Tweener.Cancel();
            _Tweener.Dispose();
        }
    }
}
