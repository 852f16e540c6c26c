/*
 * Spawns a floating value popup. Each Create call copies the template sprites from the object's
 * own package, parents the copies to a new anchor at the given position, writes the value into any
 * text holding the placeholder, and animates them. The anchor first moves by InitialMoveBy. After
 * ShowValueSeconds the copies fade to transparent while the anchor drifts by FadeMoveBy, and the
 * copies are hidden at the end. All timing and movement come from the package values read in the
 * constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using HeistCore.Interfaces.WinDisplay;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Glide;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Layout;
using OpenTK;

namespace HF01.Stage1.Objects
{
    [ObjectTag(nameof(HF01ValueCreator))]
    public sealed class HF01ValueCreator : CustomObject, IValueCreator
    {
        private readonly Vector2 _InitialMoveBy;
        private readonly float _InitialMoveSeconds;
        private readonly float _ShowValueSeconds;

        private readonly Vector2 _FadeMoveBy;
        private readonly float _FadeMoveSeconds;

        /// <summary>
        /// Templates only; Create works on copies of these.
        /// </summary>
        private readonly Sprite[] _DefaultSprites;
        private readonly Tweener _Tweener = new Tweener();

        public HF01ValueCreator(ParsedPackage package) : base(package)
        {
            _InitialMoveBy = GetValue<Vector2>("InitialMoveBy");
            _InitialMoveSeconds = GetValue<float>("InitialMoveSeconds");
            _ShowValueSeconds = GetValue<float>("ShowValueSeconds");
            _FadeMoveBy = GetValue<Vector2>("FadeMoveBy");
            _FadeMoveSeconds = GetValue<float>("FadeMoveSeconds");
            List<Sprite> sprites = new List<Sprite>();
            sprites.AddRange(GetAll<Sprite>());
            sprites.AddRange(GetAll<AnimSprite>());
            _DefaultSprites = sprites.ToArray();
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {

        }

        public void Create(long value, Vector2 position, int z)
        {
            // The count of anchors already added names the new anchor and drives the Z stagger
            // below.
            var i = GetAll<Anchor>().Count;
            // With a parent anchor, the offset is position minus the parent's absolute position,
            // so the popup starts at the given point.
            Anchor anchor = new Anchor($"{Name}-{i}", ParentAnchor, 0, 0) { Offset = position - ParentAnchor?.GetAbsolutePosition() ?? Vector2.Zero };
            Add(anchor);
            List<Sprite> currentSprites = new List<Sprite>();
            foreach (var s in _DefaultSprites)
            {
                if (s.Copy() is Sprite sprite)
                {
                    sprite.Visible = true;
                    // Successive popups step through z, z+1, z+2 and back. For example, the fifth
                    // (i = 4) uses z + 1, so overlapping popups layer over one another.
                    sprite.Z = z + (i % 3);
                    AddSprite(sprite);
                    currentSprites.Add(sprite);
                    float width = 0;
                    switch (sprite)
                    {
                        case AnimSprite animSprite:
                            // The offset is read before reparenting and written back after,
                            // keeping each copy's placement relative to its new anchor.
                            var off = animSprite.Offset;
                            animSprite.ParentAnchor = anchor;
                            animSprite.Offset = off;
                            animSprite.Restart();
                            width += animSprite.Width;
                            break;
                        case TextPrinter textPrinter:
                            // A printer with a text container gets a new container of the same
                            // size and offsets under the popup anchor; a printer without one is
                            // parented to the anchor directly.
                            if (textPrinter.TextContainer != null)
                            {
                                var con = textPrinter.TextContainer;
                                Container container = new Container(null, anchor, con.Width, con.Height, con.XOffset,
                                    con.YOffset);
                                Add(container);
                                textPrinter.TextContainer = container;
                                width += textPrinter.TextContainer.Width;
                            }
                            else
                            {
                                textPrinter.ParentAnchor = anchor;
                                textPrinter.Offset = sprite.Offset;
                                width += textPrinter.Width;
                            }
                            // The placeholder becomes the value with group separators, for example
                            // 1234567 as 1,234,567 under a culture that groups by commas.
                            textPrinter.Text = textPrinter.Text.Contains("$VALUE$")
                                ? textPrinter.Text.Replace("$VALUE$", $"{value:N0}")
                                : textPrinter.Text;
                            break;
                        default:
                        {
                            off = sprite.Offset;
                            sprite.ParentAnchor = anchor;
                            sprite.Offset = off;
                            width += sprite.Width;
                            break;
                        }
                    }

                    // width covers only the current copy, so each copy can pull the anchor left
                    // until its right edge meets the screen container. A screen of 1920 with the
                    // anchor at 1800 and a copy 200 wide puts XOffset at 1720.
                    if (anchor.Offset.X + width > Container.GetContainerByName("ScreenContainer").Width)
                    {
                        anchor.XOffset = Container.GetContainerByName("ScreenContainer").Width - width;
                    }

                    sprite.Visible = true;

                }
            }

            _Tweener.Tween(anchor, new { Offset = anchor.Offset + _InitialMoveBy }, _InitialMoveSeconds).OnComplete(()=>
            {
                foreach (var sprite in currentSprites)
                {
                    // The fourth argument delays each fade until the value has been shown for
                    // ShowValueSeconds.
                    _Tweener.Tween(sprite, new { Alpha = 0f }, _FadeMoveSeconds, _ShowValueSeconds);
                }
                _Tweener.Tween(anchor, new {Offset = anchor.Offset + _FadeMoveBy}, _FadeMoveSeconds, _ShowValueSeconds).OnComplete(() =>
                {
                    foreach (var sprite in currentSprites)
                    {
                        sprite.Visible = false;
                    }
                });
            });
        }

        /// <summary>
        /// The tweener is disposed before the base object.
        /// </summary>
        public override void Dispose()
        {
            _Tweener.Dispose();
            base.Dispose();
        }
    }
}
