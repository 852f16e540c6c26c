/*
 * Shows a floating value label. Each call copies the template sprites onto a new anchor, writes
 * the value into any text, moves the group, waits, then fades and moves it again before hiding it.
 * The templates are captured once in the constructor; each call adds its copies and anchor as
 * further children and does not remove them.
 */
using System.Collections.Generic;
using HeistCore.Interfaces.WinDisplay;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.Graphics.Glide;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Layout;
using OpenTK;

namespace HF06.Stage1.Objects
{
    [ObjectTag("HF06ValueCreator")]
    public sealed class HF06ValueCreator : CustomObject, IValueCreator
    {
        readonly Vector2 _InitialMoveBy;
        readonly float _InitialMoveSeconds;

        readonly float _ShowValueSeconds;

        readonly Vector2 _FadeMoveBy;
        readonly float _FadeMoveSeconds;

        readonly Tweener _Tweener = new Tweener();
        readonly Sprite[] _DefaultSprites;

        public HF06ValueCreator(ParsedPackage package) : base(package)
        {
            _InitialMoveBy = GetValue<Vector2>("InitialMoveBy");
            _InitialMoveSeconds = GetValue<float>("InitialMoveSeconds");

            _ShowValueSeconds = GetValue<float>("ShowValueSeconds");

            _FadeMoveBy = GetValue<Vector2>("FadeMoveBy");
            _FadeMoveSeconds = GetValue<float>("FadeMoveSeconds");

            var sprites = new List<Sprite>();
            sprites.AddRange(GetAll<Sprite>());

            // Snapshot of the template sprites, taken before any copy exists, so later copies are
            // never copied again.
            _DefaultSprites = sprites.ToArray();
        }

        public override void Update(System.TimeSpan timeSinceLastUpdate)
        {
        }

        public void Create(long value, Vector2 position, int z)
        {
            // No anchors are removed here, so each call gets a new count. This gives a unique
            // anchor name and a Z step that cycles through 0, 1 and 2.
            var valueCount = GetAll<Anchor>().Count;
            var anchor = new Anchor($"{Name}-{valueCount}", 0f, 0f)
            {
                Position = position - new Vector2(0, 200)
            };

            Add(anchor);

            var currentSprites = new List<Sprite>();
            foreach (var child in _DefaultSprites)
            {
                var copy = (Sprite) child.Copy();
                if (copy == null)
                    continue;
                
                copy.Visible = true;
                // For example, with z = 10 the fourth call (count 3) uses 10 and the fifth uses
                // 11, so labels that overlap soon after each other stack apart.
                copy.Z = z + valueCount % 3;

                AddSprite(copy);
                currentSprites.Add(copy);

                // The width is counted per sprite, because the total starts again at zero for each
                // copy.
                var offset = 0f;

                if (copy is AnimSprite animSprite)
                {
                    var currOffset = animSprite.Offset;
                    animSprite.ParentAnchor = anchor;
                    // Changing ParentAnchor can affect Offset, so the template offset is saved and
                    // set back. The same is done for the other sprite kinds below.
                    animSprite.Offset = currOffset;
                    animSprite.Restart();
                    offset += animSprite.Width;
                }
                else if (copy is TextPrinter printer)
                {
                    if (printer.TextContainer != null)
                    {
                        var textCont = printer.TextContainer;
                        // A new container on the anchor, with the template's size and offsets,
                        // lets the text follow the anchor.
                        var print = new Container(null, anchor, textCont.Width, textCont.Height, textCont.XOffset,
                            textCont.YOffset);
                        Add(print);
                        printer.TextContainer = print;
                        offset += printer.TextContainer.Width;
                    }
                    else
                    {
                        printer.ParentAnchor = anchor;
                        printer.Offset = copy.Offset;
                        offset += printer.Width;
                    }

                    // N0 gives thousands separators and no decimals in the current culture, so
                    // 1234567 becomes "1,234,567" under en-US.
                    printer.Text = printer.Text.Contains("$VALUE$")
                        ? printer.Text.Replace("$VALUE$", $"{value:N0}")
                        : printer.Text;
                }
                else
                {
                    var currOffset = copy.Offset;
                    var setAnchor = copy;
                    setAnchor.ParentAnchor = anchor;
                    setAnchor.Offset = currOffset;
                    offset += setAnchor.Width;
                }

                // Keeps the sprite inside the screen. With a 1920-wide ScreenContainer, anchor X
                // 1850 and a 100-wide sprite, X moves back to 1820.
                if (anchor.X + offset >
                    Container.GetContainerByName("ScreenContainer").Width)
                {
                    anchor.X = Container.GetContainerByName("ScreenContainer").Width - offset;
                }

                copy.Visible = true;
            }

            // Timeline: move by InitialMoveBy, then wait ShowValueSeconds, then fade to zero while
            // moving by FadeMoveBy, both over FadeMoveSeconds.
            _Tweener.Tween(anchor, new {Position = anchor.Position + _InitialMoveBy}, _InitialMoveSeconds).OnComplete(
                () =>
                {
                    foreach (var sprite in currentSprites)
                    {
                        _Tweener.Tween(sprite, new {Alpha = 0f}, _FadeMoveSeconds, _ShowValueSeconds);
                    }

                    _Tweener.Tween(anchor, new {Position = anchor.Position + _FadeMoveBy}, _FadeMoveSeconds,
                        _ShowValueSeconds).OnComplete(() =>
                    {
                        foreach (var sprite in currentSprites)
                        {
                            // Hidden but kept as children of this object.
                            sprite.Visible = false;
                        }
                    });
                });
        }

        public override void Dispose()
        {
            // Tweens are disposed before the children they drive.
            _Tweener.Dispose();
            base.Dispose();
        }
    }
}
