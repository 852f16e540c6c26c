using Core.Common.Helper;
using Core.Interfaces.Core;
using Core.Interfaces.Core.Input;
using Core.Interfaces.UI.Components;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Input;
using Kraken.Core.Interfaces;
using Kraken.Core.Layout;
using OpenTK;
using Social.Interfaces.Objects;
using System;
using System.Collections.Generic;

namespace Social.Objects
{
    /// <summary>   A button panel. This class cannot be inherited. </summary>
    ///
    /// <seealso cref="T:Kraken.Core.GameLogic.CustomObject"/>
    ///
    /// <seealso cref="T:Social.Interfaces.Objects.IButtonPanel"/>
    [ObjectTag("SocialButtonPanel")]
    public sealed class ButtonPanel : CustomObject, IButtonPanel
    {
        /// <summary>   Gets or sets the height. </summary>
        ///
        /// <value> The height of the container. </value>
        public override float Height
        {
            get { return _Height; }
            // The value is not stored directly: CalculateContainerHeight records it and re-lays
            // out the container and every current button.
            set { CalculateContainerHeight(value); }
        }


        /// <summary>   Container for socials. </summary>
        private readonly Container _Container;

        /// <summary>   Height of the default. </summary>
        private readonly float _DefaultHeight;

        /// <summary>   The default margin. </summary>
        [PackageData(Alias = new[] { "DefaultMargin" })]
        private readonly float _DefaultMargin;

        /// <summary>   The default YOffset. </summary>
        [PackageData(Alias = new[] { "DefaultYOffset" })]
        private readonly float _DefaultYOffset;

        private float _Height;

        /// <summary>   The buttons in the panel. </summary>
        private List<ISocialButton> _Buttons = new List<ISocialButton>();


        /// <summary>   Constructor. </summary>
        /// <param name="package"> The package. </param>
        public ButtonPanel(ParsedPackage package) : base(package, true, true)
        {
            //Cache container
            _Container = Container.GetContainerByName(GetValue<string>("ContainerName"));

            //Cache default height
            _DefaultHeight = _Height = _Container.Bounds.W;
        }


        /// <summary>   Calculates the container height. </summary>
        /// <param name="height"> Height of the container. </param>
        private void CalculateContainerHeight(float height)
        {
            // Example: _DefaultHeight 100, _DefaultMargin 10, height 50 gives currentMargin 5,
            // YOffset = _DefaultYOffset + 5 and container height 50 - (10 - 5) * 2 = 40; with 4
            // buttons, itemHeight is 10. With no buttons, float division gives infinity, but the
            // loop then does nothing.
            _Height = height;

            //Calculate current margin
            float currentMargin = (height / _DefaultHeight) * _DefaultMargin;

            //Calculate new YOffset and add current margin
            _Container.YOffset = _DefaultYOffset + currentMargin;

            //Calculate new height and take into consideration the margin for top and bottom
            _Container.Height = height - (_DefaultMargin - currentMargin) * 2f;

            //Cache new item container height
            float itemHeight = _Container.Height / _Buttons.Count;

            //Loop through all buttons
            foreach (var button in _Buttons)
            {
                // Width must be read before it is overwritten, because the XOffset shift is based
                // on the old width.
                ISizable size = button;

                //Calculate new margin for width
                float width = size.Width;

                //Set new width and height
                size.Width = itemHeight;
                // Buttons become squares with side itemHeight. Half the lost width goes to XOffset
                // to keep each button centred; for example, width 30 and itemHeight 10 shifts it
                // by 10. The shift adds up over repeated calls.
                size.Height = itemHeight;

                //Calculate new XOffset
                float margin = (width - itemHeight) / 2f;

                ((CustomObject)size).Get<Button>().XOffset += margin;
            }
        }


        /// <summary>   Sets the buttons. </summary>
        /// <param name="buttons">  The buttons. </param>
        public void SetButtons(List<ISocialButton> buttons)
        {
            // This keeps the caller's list reference, so later changes to that list affect the
            // panel. No re-layout happens until Height is set again.
            _Buttons = buttons;
        }


        /// <summary>   Executes the 'update' action. </summary>
        /// <param name="timeSinceLastUpdate">  The time since last update. </param>
        public override void Update(TimeSpan timeSinceLastUpdate) { }


        /// <summary>   Sets the enabled. </summary>
        /// <param name="toEnable">     True to enable, false to disable. </param>
        public void SetEnabled(bool toEnable)
        {
            foreach (var button in _Buttons)
                button.SetEnabled(toEnable);
        }

        /// <summary>
        /// Config changes are ignored by this panel.
        /// </summary>
        public void ConfigChanged(Dictionary<string, object> data) { }


        /// <summary>
        /// Only the X axis is reported. The setter applies the same value to both axes, and only to
        /// buttons already set.
        /// </summary>
        public float Scale
        {
            get { return _Scale.X; }
            set
            {
                _Scale = new Vector2(value, value);

                foreach (var socialButton in _Buttons)
                    socialButton.Scale = value;
            }
        }


        /// <summary>   Gets or sets the scale x coordinate. </summary>
        ///
        /// <value> The scale x coordinate. </value>
        public float ScaleX
        {
            get { return _Scale.X; }
            set
            {
                _Scale = new Vector2(value, _Scale.Y);

                foreach (var socialButton in _Buttons)
                    socialButton.ScaleX = value;
            }
        }


        /// <summary>   Gets or sets the scale y coordinate. </summary>
        ///
        /// <value> The scale y coordinate. </value>
        public float ScaleY
        {
            get { return _Scale.Y; }
            set
            {
                _Scale = new Vector2(_Scale.X, value);

                foreach (var socialButton in _Buttons)
                    socialButton.ScaleY = value;
            }
        }


        /// <summary>   Gets or sets the scale origin. </summary>
        ///
        /// <value> The scale origin. </value>
        public Vector2 ScaleOrigin
        {
            get { return _ScaleOrigin; }
            set
            {
                _ScaleOrigin = value;

                foreach (var socialButton in _Buttons)
                    socialButton.ScaleOrigin = value;
            }
        }


        /// <summary>   The scale. </summary>
        private Vector2 _Scale = Vector2.One;

        /// <summary>   The scale origin. </summary>
        private Vector2 _ScaleOrigin;


        /// <summary>   Sets the world scale origin. </summary>
        /// <param name="worldOrigin">  The world origin. </param>
        public void SetWorldScaleOrigin(Vector2 worldOrigin)
        {
            // The world origin is stored as the local scale origin, so ScaleOrigin returns it
            // afterwards.
            _ScaleOrigin = worldOrigin;

            foreach(var button in _Buttons)
                button.SetWorldScaleOrigin(worldOrigin);
        }
    }
}
