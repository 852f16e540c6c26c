/*
 * A game object holding a rectangle placed relative to a named anchor, with both read from package
 * data. The constructor resolves the anchor from the loaded name. GetGlobalRect adds the anchor's
 * absolute position to the rect's offset, and the setters replace the stored rect or anchor.
 */
using System;
using Kraken.Core;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Layout;
using OpenTK;

namespace Core.Data
{
    [ObjectTag("Hitbox")]
    public class Hitbox : CustomObject
    {
        [PackageData(Alias = new[] {"AnchorName"})] private string _AnchorName;
        private Anchor _Anchor;
        [PackageData(Alias = new[] {"Rect"})] private Rect _SourceRect;

        public Hitbox(ParsedPackage package) : base(package)
        {
            // Runs after the base constructor, so it uses whatever _AnchorName holds by then.
            _Anchor = Anchor.GetAnchorByName(_AnchorName);
        }

        public Rect GetGlobalRect()
        {
            // Example: an anchor at (100, 50) and a source rect at (10, 5) of size 20×30 give a
            // global rect at (110, 55), size 20×30. With a null anchor the offset counts from
            // zero.
            return new Rect((_Anchor?.GetAbsolutePosition() ?? Vector2.Zero) +
                            new Vector2(_SourceRect.X, _SourceRect.Y), _SourceRect.Size());
        }

        public void SetOffset(float x, float y)
        {
            SetOffset(new Vector2(x, y));
        }

        public void SetOffset(Vector2 offset)
        {
            SetSourceRect(new Rect(offset, _SourceRect.Size()));
        }

        public void SetSize(float width, float height)
        {
            SetSize(new Vector2(width, height));
        }

        public void SetSize(Vector2 size)
        {
            SetSourceRect(new Rect(_SourceRect.TopLeft(), size));
        }

        public void SetSourceRect(Rect rect)
        {
            _SourceRect = rect;
        }

        public Rect GetSourceRect()
        {
            // Returns a newly built Rect with the stored values.
            return new Rect(_SourceRect.X, _SourceRect.Y, _SourceRect.Width, _SourceRect.Height);
        }

        public void SetAnchor(string anchorName)
        {
            SetAnchor(Anchor.GetAnchorByName(anchorName));
        }

        public void SetAnchor(Anchor anchor)
        {
            _Anchor = anchor;
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }
    }
}
