/*
 * Presents one purchasable offer as a group of child visuals found in the loaded package: an icon,
 * a background, cost and quantity text, a quantity backdrop, and an optional banner with a sale
 * backdrop. Setters fill in the price, quantity, product icon and the popular or sale banner. The
 * scale and scale-origin members push one shared value onto every child. Banner-related children
 * are only touched once SetPopular or SetSale has assigned _Banner, so call those before scaling
 * if the banner should follow.
 */
using System;
using Core.Common.Helper;
using Core.Interfaces.Core;
using Core.Interfaces.Store.Objects;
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
    [ObjectTag("PurchaseElement")]
    public sealed class PurchaseElement : CustomObject, IPurchaseElement
    {
        private readonly Sprite _Icon;
        private readonly Sprite _Background;
        private readonly TextPrinter _CostText;
        private readonly TextPrinter _QuantityText;
        private readonly Container _AmountBgContainer;
        private readonly NinePatchSprite _AmountBg;
        private readonly Sprite _SaleBg;
        /// <summary>
        /// _Banner and _BannerText stay null until SetPopular or SetSale runs, and _Banner doubles
        /// as the flag telling the scale and origin code whether the banner children are in use.
        /// </summary>
        private Sprite _Banner;
        private TextPrinter _BannerText;
        /// <summary>
        /// Holds whichever origin was set last: local through ScaleOrigin, or world through
        /// SetWorldScaleOrigin.
        /// </summary>
        private Vector2 _ScaleOrigin;
        private Vector2 _Scale;

        /// <inheritdoc />
        public float Scale
        {
            get { return _Scale.X; }
            set
            {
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
                // Only X changes; for example, Scale = 2 followed by ScaleX = 3 leaves _Scale at
                // (3, 2), and every child then gets ScaleX 3 and ScaleY 2.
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
                _Background.ScaleOrigin = value;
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

        public PurchaseElement(ParsedPackage package) : base(package)
        {
            _Scale = Vector2.One;
            _Icon = Get<Sprite>(s => s.Name.Contains("Icon"));
            _Background = Get<Sprite>(s => s.Name.Contains("ElementBackground"));
            _CostText = Get<TextPrinter>(s => s.Name.Contains("Cost"));
            _QuantityText = Get<TextPrinter>(s => s.Name.Contains("Quantity"));
            // Unlike the other children, this container is not matched by a predicate over this
            // object's children; it is fetched through Container.GetContainerByName, using the
            // name stored under QuantityContainer.
            _AmountBgContainer = Container.GetContainerByName(GetValue<string>("QuantityContainer"));
            // The cast picks the name-taking overload of Get, since a bare null literal could not
            // choose between the overloads.
            _AmountBg = Get<NinePatchSprite>((string)null);
            _SaleBg = Get<Sprite>(s => s.Name.Contains("SaleBg"));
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
        public void SetPopular()
        {
            _Banner = Get<Sprite>(s => s.Name.Contains("PurchaseElementBanner"));
            _Banner.Texture = TextureManager.GetTexture(GetValue<string>("PopularBanner"));
            _Banner.Visible = true;
            _BannerText = Get<TextPrinter>(s => s.Name.Contains("BannerText"));
            _BannerText.Text = LanguageManager.GetString(GetValue<string>("PopularText"));
            _BannerText.Visible = true;
        }

        /// <inheritdoc />
        public void SetSale()
        {
            // Matches any child whose name contains Banner, a broader test than SetPopular's
            // PurchaseElementBanner; only the sale variant also shows the sale backdrop.
            _Banner = Get<Sprite>(s => s.Name.Contains("Banner"));
            _Banner.Texture = TextureManager.GetTexture(GetValue<string>("SaleBanner"));
            _Banner.Visible = true;
            _SaleBg.Visible = true;
            _BannerText = Get<TextPrinter>(s => s.Name.Contains("BannerText"));
            _BannerText.Visible = true;
            _BannerText.Text = LanguageManager.GetString(GetValue<string>("SaleText"));
        }

        /// <inheritdoc />
        public void SetProduct(string productId)
        {
            // The key is built from the product id, so a product id of gems looks up gems-Texture.
            TryGetValue<string>($"{productId}-Texture", out var texture);
            _Icon.Texture = TextureManager.GetTexture(texture);
        }

        private void ApplyScale()
        {
            SetScale(_Background);
            SetScale(_Icon);
            SetScale(_CostText);
            SetScale(_QuantityText);
            SetScale(_AmountBg);
            // Before SetPopular or SetSale, _Banner is null and the sale backdrop, banner and
            // banner text keep their own scale; after either call, all three follow, even in the
            // popular case where the sale backdrop stays hidden.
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
            // Stores the world origin in the same field that the ScaleOrigin getter returns.
            _ScaleOrigin = worldOrigin;
            _Background.SetWorldScaleOrigin(worldOrigin);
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
        /// No per-frame work; all changes happen through the setters.
        /// </summary>
        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }
    }
}
