/*
 * Runs a full-screen modal popup that scales in from the screen centre, offers one enter button,
 * and scales back out when dismissed. The constructor pulls child objects and tuning values from
 * the package, centres the popup, and shrinks every animated part to zero around that centre.
 * Display grows them to full size and plays the particle burst and sound. Releasing the button
 * marks travel as confirmed and calls Dismiss; any press outside an animation also calls Dismiss.
 * Dismiss shrinks everything, then reports the confirmation flag and town id to listeners and runs
 * the one-shot callback, with the shared _Animating flag gating presses throughout.
 */
using System;
using System.Collections.Generic;
using CALLANIX.Modules.UI.Popups.HighRoller.T04;
using Core.Common.Helper;
using Core.Common.Objects.Shaders;
using Core.Interfaces.Core;
using Core.Interfaces.Core.Audio;
using Core.Interfaces.UI.Popups;
using Kraken.Core;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Glide;
using Kraken.Core.Graphics.Shaders;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Input;
using Kraken.Core.Layout;
using OpenTK;

namespace CALLANIX.Modules.UI.Popups.HighRoller
{
    [ObjectTag("HighRollerPopup")]
    public sealed class HighRollerPopupImpl : CustomObject, IHighRollerPopup, Kraken.Core.Interfaces.IInputListener
    {
        /// <summary>
        /// Holds the registered listeners; Dismiss invokes each one once its closing tween
        /// completes.
        /// </summary>
        private readonly Notifier<IHighRollerPopupListener> _Notifier = new Notifier<IHighRollerPopupListener>();
        /// <summary>
        /// Drives both the opening and closing scale tweens.
        /// </summary>
        private readonly Tweener _Tweener = new Tweener(true);

        private readonly HighRollerPopupSpotlights _Spotlights;
        private readonly Vector2 _CenterScreen;
        private readonly Anchor _PopupAnchor;
        private readonly Button _EnterButton;
        private readonly Sprite _PopupBase, _MonteCarloBackground, _YachtMaskLeft, _YachtMaskRight, _EnterButtonFrame, _TitleBanner, _TitleText, _EnterPressedSprite, _EnterUnpressedSprite, _FadeBackground;
        private readonly TextPrinter _EnterButtonText;
        private readonly List<Sprite> _AllSprites;
        private readonly float _ScaleDuration;
        private readonly AnimSprite _ParticleExplosion;
        private readonly ShimmerShader _ButtonShader, _TitleShader;
        private readonly ISoundEffect _AppearSound, _EnterButtonSound;

        /// <summary>
        /// Starts as the package's "TownId" value and is replaced only when Display receives a
        /// non-empty id.
        /// </summary>
        private string _TownId;
        /// <summary>
        /// _Animating is true while an open or close tween runs, so OnMousePress swallows clicks
        /// without starting another Dismiss; _TravelConfirmed is set only by the enter button.
        /// </summary>
        private bool _Animating, _TravelConfirmed;
        /// <summary>
        /// Called once after the closing tween, then cleared so a later dismissal cannot run it
        /// again.
        /// </summary>
        private Action _OnComplete;

        public HighRollerPopupImpl(ParsedPackage package) : base(package)
        {
            //Handling Anchor as dint seem to work when initialising from data etc
            this._PopupAnchor = Anchor.GetAnchorByName(this.Name + "-Anchor", true);

            // Spotlights may be absent, which is why every use below checks for null.
            this._Spotlights = Get<HighRollerPopupSpotlights>();
            this._EnterButton = Get<Button>();

            this._MonteCarloBackground = Get<Sprite>(this.Name + "-MonteCarloBackground");
            this._PopupBase = Get<Sprite>(this.Name + "-HighRollerPopupBase");// Like the background 
            this._YachtMaskLeft = Get<Sprite>(this.Name + "-YachtLeftMask");
            this._YachtMaskRight = Get<Sprite>(this.Name + "-YachtRightMask");
            this._EnterButtonFrame = Get<Sprite>(this.Name + "-HighRollerButtonFrame");
            this._EnterPressedSprite = Get<Sprite>(this.Name + "-HighRollerButtonPressed");
            this._EnterUnpressedSprite = Get<Sprite>(this.Name + "-HighRollerButton");

            this._EnterButtonText = Get<TextPrinter>(this.Name + "-HighRollerPopup_0-EnterButton-Text");
            this._FadeBackground = Get<Sprite>(this.Name + "-FadeBackground");

            //Title
            this._TitleBanner = Get<Sprite>(this.Name + "-Banner");
            this._TitleText = Get<Sprite>(this.Name + "-MonteCarlo");
            this._ParticleExplosion = Get<AnimSprite>(this.Name + "-ParticleExplosion");

            this._AppearSound = Get<ISoundEffect>(this.Name + "-AppearSound");
            this._EnterButtonSound = Get<ISoundEffect>(this.Name + "-ButtonSound");

            // Collects all sprites so they can be tweened together; the exclusions below keep
            // certain sprites out of the scale animation.
            this._AllSprites = GetAll<Sprite>();

            this._TownId = GetValue<string>("TownId");

            this._ScaleDuration = GetValue<float>("ScaleAnimationDuration");

            float topBarOffsetY = GetValue<float>("TopBarOffsetY");

            string buttonShimmerLight = GetValue<string>("ButtonLightShimmer");
            string titleTextShimmerLight = GetValue<string>("TitleTextLightShimmer");
            float shimmerThickness = GetValue<float>("ShimmerThickness");
            float shimmerSpeedButton = GetValue<float>("ShimmerSpeedButton");
            float shimmerSpeedTitle = GetValue<float>("ShimmerSpeedTitle");
            int shimmerMinTime = GetValue<int>("ShimmerMinTime");
            int shimmerMaxTime = GetValue<int>("ShimmerMaxTime");

            this._TitleShader = new ShimmerShader(this._TitleText, titleTextShimmerLight, shimmerThickness, shimmerSpeedTitle, shimmerMinTime, shimmerMaxTime);
            // Both shimmer effects share thickness and timing range but use their own light
            // texture and speed.
            this._ButtonShader = new ShimmerShader(this._EnterPressedSprite, buttonShimmerLight, shimmerThickness, shimmerSpeedButton, shimmerMinTime, shimmerMaxTime);

            this._TitleText.SetCustomShader(this._TitleShader);
            this._EnterUnpressedSprite.SetCustomShader(this._ButtonShader);

            //Remove certain sprites from the list to iterate over, as we want them to stay scaled.
            this._AllSprites.Remove(_EnterPressedSprite);
            this._AllSprites.Remove(_EnterUnpressedSprite);
            this._AllSprites.Remove(_FadeBackground);
            this._AllSprites.Remove(_ParticleExplosion);

            // The button swaps between these two sprites when pressed, and both were removed from
            // the tweened list above.
            this._EnterButton.SetSprite(Button.ButtonSprites.LIT, _EnterUnpressedSprite);
            this._EnterButton.SetSprite(Button.ButtonSprites.LIT_PRESSED, _EnterPressedSprite);
            this._EnterButton.OnRelease += OnEnterButtonRelease;

            Container screenContainer = Container.GetContainerByName("ScreenContainer");

            this._CenterScreen = screenContainer.CenterAnchor.GetAbsolutePosition();

            // Finds the centre of the popup base in local space, for example width 400, height 300
            // and offset (10, 20) give (210, 170).
            Vector2 popupCenter = new Vector2(this._PopupBase.Width / 2 + this._PopupBase.Offset.X, this._PopupBase.Height / 2 + this._PopupBase.Offset.Y);

            // Shifts the anchor so the popup centre lands on the screen centre, lowered by the top
            // bar offset; with screen centre (640, 360), popup centre (210, 170) and an offset of
            // 30, the anchor offset becomes (430, 220).
            this._PopupAnchor.Offset = new Vector2(this._CenterScreen.X - popupCenter.X, this._CenterScreen.Y - popupCenter.Y + topBarOffsetY);

            // The fade sprite is scaled to the container's size so it covers the whole screen
            // behind the popup.
            this._FadeBackground.ScaleX = screenContainer.Width;
            this._FadeBackground.ScaleY = screenContainer.Height;

            // Places the particle burst at the same lowered screen centre as the popup.
            this._ParticleExplosion.Offset = new Vector2(this._CenterScreen.X, this._CenterScreen.Y + topBarOffsetY);

            // Starts every tweened part at zero scale with the screen centre as its origin, so
            // Display grows them outward from the middle.
            foreach (Sprite sprite in this._AllSprites)
            {
                sprite.ScaleX = sprite.ScaleY = 0;
                sprite.SetWorldScaleOrigin(this._CenterScreen);
            }

            this._EnterButton.ScaleX = this._EnterButton.ScaleY = 0;
            this._EnterButton.SetWorldScaleOrigin(this._CenterScreen);

            // The spotlights are shrunk only when present; the null-conditional call below covers
            // the same case for the origin.
            if (this._Spotlights != null)
            {
                this._Spotlights.ScaleX = this._Spotlights.ScaleY = 0;
            }
            this._Spotlights?.SetWorldScaleOrigin(this._CenterScreen);

            // Takes its input priority from the fade background's depth.
            TouchPriority = this._FadeBackground.Z;

            // Registers with the input manager so a press anywhere can reach OnMousePress; Dispose
            // removes this registration.
            InputManager.RegisterInputListener(this); // So we can dismiss popup
        }

        /// <summary>
        /// Confirms travel before dismissing so the listener notification reports true.
        /// </summary>
        private void OnEnterButtonRelease(ClickableObject obj)
        {
            this._TravelConfirmed = true;
            this._EnterButtonSound?.Play();
            Dismiss();
        }

        /// <summary>
        /// An empty or omitted town id keeps the current one, so a value from the package or an
        /// earlier call survives.
        /// </summary>
        public void Display(string townId = "", Action onComplete = null)
        {
            if (!string.IsNullOrEmpty(townId))
            {
                this._TownId = townId;
            }

            this._OnComplete = onComplete;
            this._Animating = true;
            InputEnabled = true;
            // Grows all tweened sprites to full scale with an overshooting ease, in step with the
            // spotlights and button below.
            this._Tweener.TweenCollection(this._AllSprites, new {ScaleX = 1, ScaleY = 1}, this._ScaleDuration, 0, true, Ease.BackOut);
            if (this._Spotlights != null)
            {
                this._Tweener.Tween(this._Spotlights, new {ScaleX = 1, ScaleY = 1}, this._ScaleDuration, 0f).Ease(Ease.BackOut);
            }
            // Only the button tween's completion clears _Animating and enables the button, because
            // all tweens share one duration.
            this._Tweener.Tween(this._EnterButton, new {ScaleX = 1, ScaleY = 1}, this._ScaleDuration, 0f).Ease(Ease.BackOut).OnComplete(() =>
            {
                this._Animating = false;
                this._EnterButton.InputEnabled = true;
            });

            this._ParticleExplosion.Visible = true;
            this._ParticleExplosion.Playing = true;

            this._AppearSound?.Play();
        }

        /// <summary>
        /// Shared by the enter button and the tap-anywhere path.
        /// </summary>
        private void Dismiss()
        {
            this._Animating = true;
            // Disables the button at once so a second release cannot call Dismiss during the
            // closing tween.
            this._EnterButton.InputEnabled = false;
            this._Tweener.TweenCollection(this._AllSprites, new {ScaleX = 0, ScaleY = 0}, this._ScaleDuration, 0, true, Ease.BackIn);
            if (this._Spotlights != null)
            {
                this._Tweener.Tween(this._Spotlights, new {ScaleX = 0, ScaleY = 0}, this._ScaleDuration, 0f).Ease(Ease.BackIn);
            }
            // Notification and callback wait for the button tween to finish, so listeners see the
            // popup fully closed.
            this._Tweener.Tween(this._EnterButton, new {ScaleX = 0, ScaleY = 0}, this._ScaleDuration, 0f).Ease(Ease.BackIn).OnComplete(() =>
            {
                this._Animating = false;
                // Passes the confirmation flag and current town id, so listeners can tell an enter
                // from a tap elsewhere.
                this._Notifier.Invoke<IHighRollerPopupListener>(s => s.OnHighRollerPopupDismissed(this, this._TravelConfirmed, this._TownId));
                this._OnComplete?.Invoke();
                this._OnComplete = null;
            });
        }

        public void RegisterListener(IHighRollerPopupListener listener) => this._Notifier.Register(listener);
        public void DeregisterListener(IHighRollerPopupListener listener) => this._Notifier.Deregister(listener);
        public override void Update(TimeSpan timeSinceLastUpdate) { }
        /// <summary>
        /// Stops input first and unregisters from the input manager so no press reaches this object
        /// after disposal, then releases both shimmer shaders.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            this.InputEnabled = false;

            InputManager.UnRegisterInputListener(this);

            this._TitleShader.Dispose();
            this._ButtonShader.Dispose();
        }

        /// <summary>
        /// Every press is consumed and reported as handled, so nothing beneath the popup receives
        /// it.
        /// </summary>
        public bool OnMousePress(int id, Vector2 position, out bool shouldConsume, object data = null)
        {
            shouldConsume = true;
            //eat the click until dismissing animation is done...
            if (!this._Animating)
            {
                // Presses during an opening or closing tween are swallowed without starting a new
                // Dismiss.
                Dismiss();
            }

            return true;
        }

        public void CancelPress(object data = null) { }
        public bool OnMouseMove(int id, Vector2 position, object data = null) { return false; }
        public void OnMouseRelease(int id, Vector2 position, object data = null) { }
        /// <summary>
        /// Reporting a hit at every position is what lets this popup capture presses across the
        /// whole screen.
        /// </summary>
        public bool PerformHitTest(Vector2 position) { return true; } // All clicks are consumed 
        public bool InputEnabled { get; set; }
        public int TouchPriority { get; set; }
    }
}
