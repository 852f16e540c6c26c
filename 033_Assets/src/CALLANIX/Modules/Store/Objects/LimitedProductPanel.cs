/*
 * Runs a store panel for one limited-time product. SetProduct fills the icon, quantity, sale
 * percentage and price. Display then plays the Bonzo animation; when that finishes, a delayed
 * timed callback starts the popup animator and shows the panel, and when the animator finishes,
 * the claim button is enabled and the particles and glint start. Releasing the claim button plays
 * a sound and notifies both listener lists, and OnDismiss cancels any pending callback and stops
 * every effect. Scale and scale origin are pushed from this panel to each child element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Common.Helper;
using Core.Data.Server.Store;
using Core.Interfaces.Core;
using Core.Interfaces.Core.Audio;
using Core.Interfaces.Core.Effects;
using Core.Interfaces.Core.Input;
using Core.Interfaces.Store.Listeners;
using Core.Interfaces.Store.Objects;
using Core.Interfaces.UI.Components;
using Core.Interfaces.UI.Popups;
using Core.Interfaces.UI.Popups.Animators;
using Core.Interfaces.UI.Popups.Listeners;
using Core.Interfaces.UI.Listeners;
using Kraken.Core;
using Kraken.Core.Assets;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.Events;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Graphics.Sprites.Effects;
using Kraken.Core.Interfaces;
using Kraken.Core.Language;
using Kraken.Core.Layout;
using Kraken.Core.Platform;
using Kraken.Core.Platform.IAP;
using OpenTK;

namespace CALLANIX.Modules.Store.Objects
{
    [ObjectTag("StoreLimitedPanel")]
    public sealed class LimitedProductPanel : CustomObject, ILimitedProductPanel, IBonzoListener, IPopupAnimatorListener, IButtonListener
    
    {
        #region Constants
        
        /// <summary>
        /// Tags the delayed callback created in OnBonzoComplete so that OnDismiss can cancel it as
        /// a group before it fires.
        /// </summary>
        private const string CALLBACK_GROUP = "LimitedCallbackGroup";
        
        #endregion
        
        #region Members

        /// <summary>
        /// Claim listeners, called in reverse order on button release; duplicates are rejected at
        /// registration.
        /// </summary>
        private readonly List<IProductPanelListener> _Listeners = new List<IProductPanelListener>();
        private readonly List<IProductSelectListener> _ProductSelectListeners = new List<IProductSelectListener>();
        /// <summary>
        /// One scale shared by every child element; each property setter rebuilds it and pushes it
        /// out through ApplyScale.
        /// </summary>
        private OpenTK.Vector2 _Scale = OpenTK.Vector2.One;
        /// <summary>
        /// Reads only the X component; setting it makes both axes equal, e.g. Scale = 0.8 gives
        /// (0.8, 0.8).
        /// </summary>
        public float Scale { get { return _Scale.X; } set { _Scale = new OpenTK.Vector2(value, value); ApplyScale(); } }
        public float ScaleX { get { return _Scale.X; } set { _Scale = new OpenTK.Vector2(value, _Scale.Y); ApplyScale(); } }
        public float ScaleY { get { return _Scale.Y; } set { _Scale = new OpenTK.Vector2(_Scale.X, value); ApplyScale(); } }
        private readonly Sprite _Banner;
        private readonly TextPrinter _BannerText;
        private readonly Sprite _PercentageExtraBackground;
        private readonly TextPrinter _PercentageExtraText;
        private readonly Sprite _Icon;
        private readonly NinePatchSprite _QuantityBg;
        private readonly TextPrinter _QuantityText;
        private readonly IUIButton _ClaimButton;
        private readonly TextPrinter _ClaimText;
        private readonly IStoreBonzo _Bonzo;
        private readonly Sprite _BonzoIdle;
        private readonly IGlint _Glint;
        private readonly CpuParticleSystem _Particles;
        private readonly IPopupAnimator _Animator;
        private readonly Container _AmountBgContainer;
        private readonly ISoundEffect _PressSound;
        /// <summary>
        /// Stays null until SetProduct runs; Display and SetEnabled use it as the "has a product"
        /// guard.
        /// </summary>
        private string _ProductId;
        /// <summary>
        /// _Mobile and _IconTextureSet let the mobile icon size factor be applied whether
        /// SetMobileVersion runs before or after SetProduct.
        /// </summary>
        private bool _Mobile;
        private bool _IconTextureSet;
        private OpenTK.Vector2 _ScaleOrigin;
        #endregion

        /// <summary>
        /// The claim button, Bonzo, glint and animator are fetched with a null name rather than by
        /// element name, and the panel registers itself as listener on the first three.
        /// </summary>
        public LimitedProductPanel(ParsedPackage package) : base(package, true, true)
        {
            _Banner = Get<Sprite>("LimitedProductBannerBg");
            _BannerText = Get<TextPrinter>("LimitedProductBannerText");
            _PercentageExtraBackground = Get<Sprite>("LimitedProductPercentageExtraBg");
            _PercentageExtraText = Get<TextPrinter>("LimitedProductPercentageExtraText");
            _Icon = Get<Sprite>("LimitedProductIcon");
            _QuantityBg = Get<NinePatchSprite>("LimitedProductQuantityBg");
            _QuantityText = Get<TextPrinter>("LimitedProductQuantityText");
            _ClaimButton = Get<IUIButton>((string)null);
            _ClaimButton.RegisterListener(this);
            _ClaimText = Get<TextPrinter>("LimitedClaimText");
            _Bonzo = Get<IStoreBonzo>((string)null);
            _Bonzo.RegisterListener(this);
            _BonzoIdle = Get<Sprite>("StoreOfferBonzoIdle");
            _Glint = Get<IGlint>((string)null);
            _Particles = Get<CpuParticleSystem>("LimitedIconParticles");

            _Animator = Get<IPopupAnimator>((string)null);
            // Gives the animator every GameObject in the package keyed by its Name; ToDictionary
            // throws if two objects share a name.
            _Animator.Initialise(GetAll<GameObject>().ToDictionary(s => s.Name, s => s));
            _Animator.RegisterListener(this);
            _AmountBgContainer = Get<Container>("StoreLimitedQuantityBgContainer");
            // Looked up by this panel's Name plus a suffix; OnButtonRelease uses ?. so a null
            // result is tolerated.
            _PressSound = Get<ISoundEffect>(Name + "-PressSound");
        }

        #region Public Methods

        /// <summary>
        /// Does nothing before a product is set; otherwise it disables the claim button until
        /// OnAnimationComplete enables it again.
        /// </summary>
        public void Display()
        {
            if (_ProductId == null)
                return;
            _Bonzo.Visible = true;
            _Bonzo.AnimateIn();
            _ClaimButton.SetEnabled(false);
        }
        
        #endregion
        
        #region IBonzoListener

        public void OnBonzoComplete()
        {
            // The delay is read in seconds from the "BonzoDelay" package value.
            new TimedCallback(TimeSpan.FromSeconds(GetValue<float>("BonzoDelay")), OnCallbackComplete, CALLBACK_GROUP);
        }

        private void OnCallbackComplete()
        {
            // The panel itself only becomes visible here, after the Bonzo animation and the delay.
            _Animator.Start();
            Visible = true;
        }
        
        #endregion
        
        #region IPopupAnimatorListener
        
        /// <summary>
        /// Last step of the Display chain: only now can the offer be claimed, and the effects
        /// start.
        /// </summary>
        public void OnAnimationComplete()
        {
            _ClaimButton.SetEnabled(true);
            _Particles.Emitting = true;
            _Particles.Visible = true;
            _Glint.Start();
            _Glint.Visible = true;
        }
        
        #endregion

        public void SetMobileVersion()
        {
            _Mobile = true;
            // Each region gets a mobile offset read from package values; the icon is moved through
            // its anchor rather than a container.
            Container.GetContainerByName("StoreLimitedBannerContainer").Offset = GetValue<Vector2>("WelcomeMobileOffset");
            Container.GetContainerByName("StoreLimitedPercentageExtraContainer").Offset = GetValue<Vector2>("PercentageExtraMobileOffset");
            Anchor.GetAnchorByName("StoreLimitedIconAnchor", true).Offset = GetValue<Vector2>("IconMobileOffset");
            Container.GetContainerByName("StoreLimitedQuantityContainer").Offset = GetValue<Vector2>("QuantityMobileOffset");
            Container.GetContainerByName("StoreLimitedClaimContainer").Offset = GetValue<Vector2>("ClaimMobileOffset");
            // Only rescales if SetProduct already ran; otherwise SetProduct applies the factor
            // itself because _Mobile is now set.
            if (_IconTextureSet) _Icon.Size *= GetValue<float>("IconMobileSizeScale");
        }

        public void SetProduct(StoreElementData elementData, ProductData productData)
        {
            string iconTextureName;
            // The icon texture name is read from the package value keyed "<ProductId>-Texture".
            TryGetValue(elementData.ProductId + "-Texture", out iconTextureName);
            _ProductId = elementData.ProductId;
            _Icon.Texture = TextureManager.GetTexture(iconTextureName, true);
            if (_Mobile) _Icon.Size *= GetValue<float>("IconMobileSizeScale");
            _IconTextureSet = true;
            // "n0" adds culture group separators with no decimals, e.g. Value 12500 becomes
            // "+12,500" where the separator is a comma.
            _QuantityText.Text = string.Format("+{0:n0}", elementData.Value);
            // The background width is the text width plus the "AmountBgWidth" padding, truncated
            // to int, and its height matches the text, so it must be set after the text.
            _AmountBgContainer.Width = (int)(_QuantityText.Width + GetValue<float>("AmountBgWidth"));
            _AmountBgContainer.Height = (int)(_QuantityText.Height);
            // The sale percentage is floored before formatting, e.g. 33.7 gives "33", which is
            // then inserted into the localised template.
            _PercentageExtraText.Text = string.Format(LanguageManager.GetString("StoreLimitedProductPercentage"), string.Format("{0:0}", Math.Floor(elementData.SalePercentage)));
            _ClaimText.Text = productData.LocalisedPrice;
        }
        /// <summary>
        /// The callback group is cancelled first so that a pending delay cannot start the animator
        /// or show the panel after dismissal.
        /// </summary>
        public void OnDismiss()
        {
            _Bonzo.StopAnimation();
            TimedCallbackManager.CancelGroup(CALLBACK_GROUP, false);
            _Bonzo.Visible = false;
            _BonzoIdle.Visible = false;
            _Animator.Stop();
            _Particles.Emitting = false;
            _Particles.Visible = false;
            _Glint.Stop();
            _Glint.Visible = false;
            // The button stays disabled until a later Display chain reaches OnAnimationComplete.
            _ClaimButton.SetEnabled(false);
        }

        /// <summary>
        /// The claim button is scaled only if it implements IScalable; the other elements are
        /// scaled directly.
        /// </summary>
        private void ApplyScale()
        {
            SetScale(_Banner);
            SetScale(_BannerText);
            SetScale(_PercentageExtraBackground);
            SetScale(_PercentageExtraText);
            SetScale(_Icon);
            SetScale(_QuantityBg);
            SetScale(_QuantityText);
            var claimScalable = _ClaimButton as IScalable;
            if (claimScalable != null) SetScale(claimScalable);
            SetScale(_ClaimText);
        }

        /// <summary>
        /// Stores the local origin and copies it to each element; the claim button gets it only if
        /// it implements IScaleOrigin.
        /// </summary>
        public Vector2 ScaleOrigin { get { return _ScaleOrigin; } set { _ScaleOrigin = value; _Banner.ScaleOrigin = value; _BannerText.ScaleOrigin = value; _PercentageExtraBackground.ScaleOrigin = value; _PercentageExtraText.ScaleOrigin = value; _Icon.ScaleOrigin = value; _QuantityBg.ScaleOrigin = value; _QuantityText.ScaleOrigin = value; var claimButtonScaleOrigin = _ClaimButton as IScaleOrigin; if (claimButtonScaleOrigin != null) claimButtonScaleOrigin.ScaleOrigin = value; _ClaimText.ScaleOrigin = value; } }

        /// <summary>
        /// Writes the same field as the ScaleOrigin setter, so the getter returns whichever origin
        /// was set last, local or world.
        /// </summary>
        public void SetWorldScaleOrigin(Vector2 worldOrigin)
        {
            _ScaleOrigin = worldOrigin;
            _Banner.SetWorldScaleOrigin(worldOrigin);
            _BannerText.SetWorldScaleOrigin(worldOrigin);
            _PercentageExtraBackground.SetWorldScaleOrigin(worldOrigin);
            _PercentageExtraText.SetWorldScaleOrigin(worldOrigin);
            _Icon.SetWorldScaleOrigin(worldOrigin);
            _QuantityBg.SetWorldScaleOrigin(worldOrigin);
            _QuantityText.SetWorldScaleOrigin(worldOrigin);
            var claimButtonScaleOrigin = _ClaimButton as IScaleOrigin;
            if (claimButtonScaleOrigin != null) claimButtonScaleOrigin.SetWorldScaleOrigin(worldOrigin);
            _ClaimText.SetWorldScaleOrigin(worldOrigin);
        }

        #region IButtonListener
        
        /// <summary>
        /// Iterating backwards lets a listener deregister itself during its callback without
        /// skipping one that has not yet been called. Claim listeners run before product-select
        /// listeners, which receive _ProductId.
        /// </summary>
        public void OnButtonRelease(IUIButton button)
        {
            _PressSound?.Play();
            for (int i = _Listeners.Count - 1; i >= 0; i--)
            {
                _Listeners[i].OnOfferClaimed();
            }

            for (int i = _ProductSelectListeners.Count - 1; i >= 0; i--)
            {
                _ProductSelectListeners[i].OnProductSelected(_ProductId);
            }
        }
        
        #endregion

        /// <summary>
        /// Registering the same listener twice has no effect.
        /// </summary>
        public void RegisterListener(IProductPanelListener listener)
        {
            if (!_Listeners.Contains(listener)) _Listeners.Add(listener);
        }
        
        /// <summary>
        /// Removing a listener that is not registered does nothing.
        /// </summary>
        public void DeregisterListener(IProductPanelListener listener)
        {
            if (_Listeners.Contains(listener)) _Listeners.Remove(listener);
        }
        #region Private Methods
        
        /// <summary>
        /// Copies both axes from the shared scale onto the element.
        /// </summary>
        private void SetScale(IScalable scalable)
        {
            scalable.ScaleX = _Scale.X;
            scalable.ScaleY = _Scale.Y;
        }

        /// <summary>
        /// No per-frame work; the panel advances only through listener callbacks and the timed
        /// callback.
        /// </summary>
        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }

        #endregion
        #region IButtonListener

        public void OnAnimationStart()
        {
        }

        /// <summary>
        /// Pressing does nothing; claiming happens on release.
        /// </summary>
        public void OnButtonPress(IUIButton button)
        {
        }
        #endregion

        public void SetEnabled(bool toEnable)
        {
            // Even when asked to enable, the button stays disabled until SetProduct has set a
            // product id.
            _ClaimButton.SetEnabled(toEnable && _ProductId != null);
        }

        public void RegisterListener(IProductSelectListener listener)
        {
            // Same duplicate rule as the claim listeners; these listeners are told which product
            // id was selected.
            if (!_ProductSelectListeners.Contains(listener)) _ProductSelectListeners.Add(listener);
        }

        public void DeregisterListener(IProductSelectListener listener)
        {
            if (_ProductSelectListeners.Contains(listener)) _ProductSelectListeners.Remove(listener);
        }
    }
}
