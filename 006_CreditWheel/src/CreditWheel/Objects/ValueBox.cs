/*
 * Drives a titled value box made of a background sprite, a title text and a value text inside
 * named containers. The Scale, ScaleX, ScaleY and ScaleOrigin setters record the value and forward
 * it to all three visuals, so they scale as one unit. ApplyScale instead resizes the layout
 * containers and the background. SetValueText changes only the value text.
 */
using System;
using Core.Common.Helper;
using Core.Interfaces.Core;
using Core.Interfaces.UI.CreditWheel;
using Core.Interfaces.UI.CreditWheel.Components;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Layout;
using OpenTK;

namespace CreditWheel.Objects
{
    [ObjectTag("ValueBox")]
    public sealed class ValueBox : CustomObject, IValueBox, IScaleOrigin
    {
        private readonly Container _BoxContainer;
        private readonly Container _TitleContainer;
        private readonly Container _ValueContainer;

        private readonly Sprite _Background;
        private readonly TextPrinter _Title;
        private readonly TextPrinter _ValueText;

        /// <summary>
        /// Starts at (0, 0) and is changed only by the scale setters, so the getters report 0 until
        /// one of them runs, whatever scale the visuals start with.
        /// </summary>
        private Vector2 _Scale;
        
        public float Scale
        {
            // Scale reports the X component only; after ScaleX = 2 and ScaleY = 3 it reads 2.
            get { return _Scale.X; }
            set
            {
                _Scale = new Vector2(value, value);

                _Background.Scale = value;
                _Title.Scale = value;
                _ValueText.Scale = value;
            }
        }

        public float ScaleX
        {
            get { return _Scale.X; }
            set
            {
                _Scale = new Vector2(value, _Scale.Y);

                _Background.ScaleX = value;
                _Title.ScaleX = value;
                _ValueText.ScaleX = value;
            }
        }

        public float ScaleY
        {
            get { return _Scale.Y; }
            set
            {
                _Scale = new Vector2(_Scale.X, value);

                _Background.ScaleY = value;
                _Title.ScaleY = value;
                _ValueText.ScaleY = value;
            }
        }

        private Vector2 _ScaleOrigin;
        public Vector2 ScaleOrigin
        {
            get { return _ScaleOrigin; }
            set
            {
                _ScaleOrigin = value;
                
                _Background.ScaleOrigin = value;
                _Title.ScaleOrigin = value;
                _ValueText.ScaleOrigin = value;
            }
        }

        public ValueBox(ParsedPackage package) : base(package)
        {
            // The outer container is looked up by the name given in the package, while the inner
            // containers and the visuals are found by substrings of their names.
            _BoxContainer = Container.GetContainerByName(GetValue<string>("ContainerName"));
            _TitleContainer = Get<Container>(s=>s.Name.Contains("TitleCtr"));
            _ValueContainer = Get<Container>(s=>s.Name.Contains("TextCtr"));

            _Background = Get<Sprite>(s => s.Name.Contains("Background"));
            _Title = Get<TextPrinter>(s => s.Name.Contains("Title"));
            _ValueText = Get<TextPrinter>(s => s.Name.Contains("ValueText"));
        }
        
        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }

        public void ApplyScale(float scale)
        {
            // Sizes are multiplied, not set, so calling ApplyScale(2) twice makes each container
            // four times its starting size; the two text printers' sizes are not touched here.
            _BoxContainer.Width *= scale;
            _BoxContainer.Height *= scale;
            _TitleContainer.Width *= scale;
            _TitleContainer.Height *= scale;
            _ValueContainer.Width *= scale;
            _ValueContainer.Height *= scale;

            _Background.Size *= scale;
        }

        public void SetValueText(string text)
        {
            _ValueText.Text = text;
        }

        public void SetWorldScaleOrigin(Vector2 worldOrigin)
        {
            // The world origin is stored as is, so the ScaleOrigin getter afterwards returns world
            // coordinates.
            _ScaleOrigin = worldOrigin;
            
            _Background.SetWorldScaleOrigin(worldOrigin);
            _Title.SetWorldScaleOrigin(worldOrigin);
            _ValueText.SetWorldScaleOrigin(worldOrigin);
        }
    }
}
