/*
 * Extends Button with a TextPrinter that follows the button. The button is built either from
 * arguments or from a package parsed from XML. In both cases the printer sits one z step in front
 * of the button and starts at its X and Y. After that it mirrors later changes to visibility,
 * scale and position, and it is disposed before the button.
 */
namespace Kraken.Core.Input
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Linq;
    using Assets.PackageData;
    using Graphics.Sprites;

    /// <summary>
    /// A button with a line of text printed over its sprite
    /// </summary>
    public class TextButton : Button
    {
        /// <summary>
        /// new hides Button's constant, so packages built here carry the TextButton type rather
        /// than Button's.
        /// </summary>
        internal new const string PARSEDPACKAGENAME = "TextButton";

        /// <summary>
        /// The printer of the button's text
        /// </summary>
        public TextPrinter ButtonTextPrinter { get; private set; }

        /// <summary>
        /// Sets or Gets the text shown on the button
        /// </summary>
        public string Text
        {
            get { return ButtonTextPrinter.Text; }
            set { ButtonTextPrinter.Text = value; }
        }

        /// <param name="z">Z of the button; the text is drawn in front of it</param>
        /// <param name="fontAddress">The font package of the text</param>
        /// <param name="background">The sprite behind the text</param>
        public TextButton(int z, string fontAddress, Sprite background) : base(z, background)
        {
            // Lower z is drawn in front: a button at z 10 prints its text at z 9.
            ButtonTextPrinter = new TextPrinter(z - 1, fontAddress);
            ButtonTextPrinter.SetPosition(X, Y);
            // The Visible override cannot reach the printer while it is null during base
            // construction, so the state is copied here once the printer exists.
            ButtonTextPrinter.Visible = Visible;
        }

        public TextButton(ParsedPackage package) : base(package)
        {
            ButtonTextPrinter = new TextPrinter(Z - 1, package.GetValue<string>("FontName"));
            // A null Text value becomes empty text.
            ButtonTextPrinter.Text = package.GetValue<string>("Text") ?? "";
            ButtonTextPrinter.SetPosition(X, Y);
            ButtonTextPrinter.Visible = Visible;
        }

        /// <summary>
        /// Starts from Button's package, then adds FontName and Text from child elements matched
        /// without regard to case. Each matching child adds its own tuple, and other children are
        /// left to Button's parse.
        /// </summary>
        public new static ParsedPackage XMLToParsedPackage(XElement node)
        {
            ParsedPackage package = Button.XMLToParsedPackage(node);
            foreach (XElement element in node.Elements())
                switch (element.Name.ToString().ToLowerInvariant())
                {
                    case "fontname":
                        package.Values.Add(new Tuple<string, object>("FontName", element.Value));
                        break;
                    case "text":
                        package.Values.Add(new Tuple<string, object>("Text", element.Value));
                        break;
                }
            package.Type = PARSEDPACKAGENAME;
            return package;
        }

        public override bool Visible
        {
            get { return base.Visible; }
            set
            {
                base.Visible = value;
                // The null check is needed because the base constructor may set Visible before the
                // printer exists.
                if (ButtonTextPrinter != null) ButtonTextPrinter.Visible = value;
            }
        }

        public override float ScaleX
        {
            get { return base.ScaleX; }
            set
            {
                base.ScaleX = value;
                // The text takes the same scale as the sprite, so both grow together.
                if (ButtonTextPrinter != null) ButtonTextPrinter.ScaleX = value;
            }
        }

        public override float ScaleY
        {
            get { return base.ScaleY; }
            set
            {
                base.ScaleY = value;
                if (ButtonTextPrinter != null) ButtonTextPrinter.ScaleY = value;
            }
        }

        protected override void PositionHasChanged()
        {
            base.PositionHasChanged();
            // Keeps the text at the button's X and Y. The ?. covers calls made before the printer
            // is created.
            ButtonTextPrinter?.SetPosition(X, Y);
        }

        public override void Dispose()
        {
            // The printer is disposed first, then the button itself.
            ButtonTextPrinter?.Dispose();
            base.Dispose();
        }
    }
}
