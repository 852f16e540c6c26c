/*
 * Shows one store product as a clickable button with an icon, cost and quantity text, a quantity
 * backdrop and an optional popular or sale banner, all found among the package's children by name.
 * Releasing the button notifies each registered IProductSelectListener with the element's Id,
 * which is read from the package. The scale and scale-origin members copy one shared value onto
 * the button and every child; for the origin, this includes each of the button's non-null state
 * sprites. Banner children join this only after SetPopular or SetSale has set _Banner.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Common.Helper;
using Core.Interfaces.Core;
using Core.Interfaces.Core.Input;
using Core.Interfaces.Store.Listeners;
using Core.Interfaces.Store.Objects;
using Core.Interfaces.UI.Components;
using Kraken.Core.Assets;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Input;
using Kraken.Core.Interfaces;
using Kraken.Core.Language;
using Kraken.Core.Layout;
using OpenTK;

namespace CALLANIX.Modules.Store.Objects
{
    [ObjectTag("StoreElement")]
    public sealed class StoreElement : CustomObject, IStoreElement
    {
        private readonly Sprite _Icon;
        private readonly Button _Button;
        private readonly TextPrinter _CostText;
        private readonly TextPrinter _QuantityText;
        private readonly Container _Container;
        /// <summary>
        /// Kept free of duplicates by RegisterListener and notified from the last entry to the
        /// first.
        /// </summary>
        private readonly List<IProductSelectListener> _Listeners;
        private readonly Container _AmountBgContainer;
        private readonly NinePatchSprite _AmountBg;
        private readonly Sprite _SaleBg;
        private Sprite _Banner;
        private TextPrinter _BannerText;
        private Vector2 _ScaleOrigin;
        private Vector2 _Scale;
        /// <summary>
        /// Read once from the package value Id and passed unchanged to every listener on release.
        /// </summary>
        public string Id { get; }

        /// <inheritdoc />
        public float Scale
        {
            get { return _Scale.X; }
            set
            {
                // Uniform scale: both axes take the value, and every child is updated immediately
                // through ApplyScale.
                _Scale = new Vector2(value, value);
                ApplyScale();
            }
        }

        /// <inheritdoc />
        public float ScaleX
        {
            get { return _Scale.X; }
            set
            {
                _Scale = new Vector2(value, _Scale.Y);
                ApplyScale();
            }
        }

        /// <inheritdoc />
        public float ScaleY
        {
            get { return _Scale.Y; }
            set
            {
                _Scale = new Vector2(_Scale.X, value);
                ApplyScale();
            }
        }

        /// <inheritdoc />
        public Vector2 ScaleOrigin
        {
            get { return _ScaleOrigin; }
            set
            {
                _ScaleOrigin = value;
                // A button holds a sprite for each state, and some of these may be null, so the
                // null ones are skipped.
                foreach (var sprite in _Button.AllButtonSprites.Where(s => s != null))
                {
                    sprite.ScaleOrigin = value;
                }

                _Icon.ScaleOrigin = value;
                _CostText.ScaleOrigin = value;
                _QuantityText.ScaleOrigin = value;
                _AmountBg.ScaleOrigin = value;
                if (_Banner == null)
                {
                    return;
                }

                _SaleBg.ScaleOrigin = value;
                _Banner.ScaleOrigin = value;
                _BannerText.ScaleOrigin = value;
            }
        }

        public StoreElement(ParsedPackage package) : base(package)
        {
            _Listeners = new List<IProductSelectListener>();
            _Scale = Vector2.One;
            Id = GetValue<string>("Id");
            _Icon = Get<Sprite>(s => s.Name.Contains("Icon"));
            // The cast selects the name-taking overload of Get, since a bare null literal could
            // not choose between the overloads.
            _Button = Get<Button>((string)null);
            _CostText = Get<TextPrinter>(s => s.Name.Contains("Cost"));
            _QuantityText = Get<TextPrinter>(s => s.Name.Contains("Quantity"));
            _Container = Get<Container>(s => s.Name.Contains("ElementContainer"));
            _AmountBgContainer = Get<Container>(s => s.Name.Contains("QuantityBgContainer"));
            _AmountBg = Get<NinePatchSprite>((string)null);
            _SaleBg = Get<Sprite>(s => s.Name.Contains("SaleBg"));
            // Subscribed once here, and this class never unsubscribes, so releases keep reaching
            // OnButtonReleased for the element's lifetime.
            _Button.OnRelease += OnButtonReleased;
        }

        private void OnButtonReleased(ClickableObject btn)
        {
            // Walking from the end means a listener that deregisters itself inside
            // OnProductSelected does not cause an earlier entry to be skipped. Listeners added
            // during the loop land past the starting index, so they are not called this time. With
            // listeners A, B and C, the call order is C, B, A.
            for (var i = _Listeners.Count - 1; i >= 0; i--)
            {
                _Listeners[i].OnProductSelected(Id);
            }
        }

        /// <inheritdoc />
        public void SetEnabled(bool toEnable)
        {
            // Only the button's input flag changes; the element's look and its registered
            // listeners stay as they are.
            _Button.InputEnabled = toEnable;
        }

        /// <inheritdoc />
        public void ConfigChanged(Dictionary<string, object> data)
        {
        }

        /// <inheritdoc />
        public void SetPrice(string price)
        {
            _CostText.Text = price;
        }

        /// <inheritdoc />
        public void SetQuantity(string quantityText)
        {
            _QuantityText.Text = quantityText;
            // The backdrop grows with the text: a text 40 wide with AmountBgWidth 20 gives a
            // container 60 wide, and its height matches the text's height.
            _AmountBgContainer.Width = _QuantityText.Width + GetValue<float>("AmountBgWidth");
            _AmountBgContainer.Height = _QuantityText.Height;
        }

        /// <inheritdoc />
        public void SetMobileVersion()
        {
            // Copies of the mobile lit and pressed sprites are installed, so the button does not
            // share the template children found by name.
            _Button.SetSprite(Button.ButtonSprites.LIT,
                Get<Sprite>(s => s.Name.Contains("MobileButtonLit")).Copy() as Sprite);
            _Button.SetSprite(Button.ButtonSprites.LIT_PRESSED,
                Get<Sprite>(s => s.Name.Contains("MobileButtonPressed")).Copy() as Sprite);
            // Icon texture and size are optional overrides; the offset and container height below
            // are read with GetValue and have no fallback here.
            if (TryGetValue<string>("IconMobileTexture", out var texture))
            {
                _Icon.Texture = TextureManager.GetTexture(texture);
            }

            if (TryGetValue<Vector2>("IconMobileSize", out var size))
            {
                _Icon.Size = size;
            }
            _Icon.Offset = GetValue<Vector2>("IconMobileOffset");
            _Container.Height = GetValue<float>("ElementMobileHeight");
        }

        /// <inheritdoc />
        public void SetPopular()
        {
            // Matches names containing PopularBanner, whereas SetSale accepts any name containing
            // Banner.
            _Banner = Get<Sprite>(s => s.Name.Contains("PopularBanner"));
            _Banner.Texture = TextureManager.GetTexture(GetValue<string>("PopularBanner"));
            _Banner.Visible = true;
            _BannerText = Get<TextPrinter>(s => s.Name.Contains("BannerText"));
            _BannerText.Text = LanguageManager.GetString(GetValue<string>("PopularText"));
            _BannerText.Visible = true;
        }

        /// <inheritdoc />
        public void SetSale()
        {
            _Banner = Get<Sprite>(s => s.Name.Contains("Banner"));
            _Banner.Texture = TextureManager.GetTexture(GetValue<string>("SaleBanner"));
            _Banner.Visible = true;
            // Only the sale variant reveals the sale backdrop, yet once _Banner is set the
            // backdrop is scaled and given the origin in both variants.
            _SaleBg.Visible = true;
            _BannerText = Get<TextPrinter>(s => s.Name.Contains("BannerText"));
            _BannerText.Visible = true;
            _BannerText.Text = LanguageManager.GetString(GetValue<string>("SaleText"));
        }

        private void ApplyScale()
        {
            SetScale(_Button);
            SetScale(_Icon);
            SetScale(_CostText);
            SetScale(_QuantityText);
            SetScale(_AmountBg);
            // Before SetPopular or SetSale, _Banner is null and the sale backdrop, banner and
            // banner text keep their own scale.
            if (_Banner == null)
            {
                return;
            }
            SetScale(_SaleBg);
            SetScale(_Banner);
            SetScale(_BannerText);
        }

        private void SetScale(IScalable scalable)
        {
            scalable.ScaleX = _Scale.X;
            scalable.ScaleY = _Scale.Y;
        }

        /// <inheritdoc />
        public void SetWorldScaleOrigin(Vector2 worldOrigin)
        {
            // Stores the world origin in the same field that the ScaleOrigin getter returns, so
            // the getter reflects whichever setter ran last.
            _ScaleOrigin = worldOrigin;
            _Button.SetWorldScaleOrigin(worldOrigin);
            _Icon.SetWorldScaleOrigin(worldOrigin);
            _CostText.SetWorldScaleOrigin(worldOrigin);
            _QuantityText.SetWorldScaleOrigin(worldOrigin);
            _AmountBg.SetWorldScaleOrigin(worldOrigin);

            if (_Banner == null)
            {
                return;
            }

            _SaleBg.SetWorldScaleOrigin(worldOrigin);
            _Banner.SetWorldScaleOrigin(worldOrigin);
            _BannerText.SetWorldScaleOrigin(worldOrigin);
        }

        /// <summary>
        /// No per-frame work; state only changes through the setters and the button release.
        /// </summary>
        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }

        /// <inheritdoc />
        public void RegisterListener(IProductSelectListener listener)
        {
            // Registering the same listener twice is a no-op, so each listener is notified at most
            // once per release.
            if (_Listeners.Contains(listener))
            {
                return;
            }
            _Listeners.Add(listener);
        }

        /// <inheritdoc />
        public void DeregisterListener(IProductSelectListener listener)
        {
            // Removing a listener that was never registered is a no-op.
            if (!_Listeners.Contains(listener))
            {
                return;
            }
            _Listeners.Remove(listener);
        }
    }
}
