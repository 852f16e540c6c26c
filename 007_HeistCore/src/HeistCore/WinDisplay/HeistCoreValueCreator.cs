/*
 * Spawns floating value displays from template sprites defined in the package. Each Create call
 * adds a new anchor at the given position and copies every template onto it. Any $VALUE$ token in
 * text is replaced with the value. The group then tweens by MoveBy while the sprites fade, and the
 * copies are hidden when the move ends; one shared tweener drives every group and is disposed with
 * the object.
 */
using System;
using System.Collections.Generic;
using HeistCore.Interfaces.WinDisplay;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Glide;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Interfaces;
using Kraken.Core.Layout;
using OpenTK;

namespace HeistCore.WinDisplay
{
    [ObjectTag("HeistCoreValueCreator")]
    public sealed class HeistCoreValueCreator : CustomObject, IValueCreator
    {
        private readonly Vector2 _MoveBy;
        private readonly Sprite[] _DefaultSprites;
        
        private readonly Tweener _Tweener = new Tweener(true);

        public HeistCoreValueCreator(ParsedPackage package) : base(package, true, false)
        {
            _MoveBy = GetValue<Vector2>("MoveBy");
            
            // Templates are collected once here and copied on each Create; plain sprites come
            // before animated ones.
            List<Sprite> defSprites = new List<Sprite>();
            defSprites.AddRange(GetAll<Sprite>());
            defSprites.AddRange(GetAll<AnimSprite>());
            _DefaultSprites = defSprites.ToArray();
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }

        public void Create(long value, Vector2 position, int z)
        {
            #region GROUP
            
            // The current anchor count numbers the new group: it goes into the root's name and,
            // through cd % 3, cycles sprite Z among z, z+1 and z+2, so cd 4 gives z + 1.
            int cd = GetAll<Anchor>().Count;
            
            // The offset places the root at the absolute position relative to its parent; with no
            // parent anchor the subtraction is null and the offset falls back to zero.
            var root = new Anchor($"{Name}-{cd}", ParentAnchor, 0, 0)
                    {
                            Offset = (position - ParentAnchor?.GetAbsolutePosition()) ?? Vector2.Zero
                    };
            Add(root);
            
            #endregion
            
            List<Sprite> currentSprites = new List<Sprite>();

            foreach (var sp in _DefaultSprites)
            {
                var sprite = (Sprite)sp.Copy();
                if (sprite == null)
                {
                    continue;
                }
                
                sprite.Visible = true;
                sprite.Z = z + cd % 3;
                AddSprite(sprite);
                currentSprites.Add(sprite);

                float width = 0f;

                switch (sprite)
                {
                    case AnimSprite spr:
                        // The offset is read before reparenting and written back afterwards,
                        // keeping the template offset relative to the new root.
                        var offset = spr.Offset;
                        spr.ParentAnchor = root;
                        spr.Offset = offset;
                        spr.Restart();
                        width += spr.Width;
                        break;
                    case TextPrinter txt:
                        if(txt.TextContainer!=null)
                        {
                            var currentTC = txt.TextContainer;
                            // A text bound to a container gets a new container under the root with
                            // the same size and offsets, so the text moves with the group.
                            var offsetContainer = new Container(null, root, currentTC.Width, currentTC.Height, currentTC.XOffset, currentTC.YOffset, default(Container.HAlignment), default(Container.VAlignment));
                            Add(offsetContainer);
                            txt.TextContainer = offsetContainer;
                            width += txt.TextContainer.Width;
                        }
                        else
                        {
                            txt.ParentAnchor = root;
                            txt.Offset = sprite.Offset;
                            width += txt.Width;
                        }

                        // For value 1234567 the N0 format gives 1,234,567 in a culture that groups
                        // digits with commas.
                        txt.Text = txt.Text.Contains("$VALUE$") ? txt.Text.Replace("$VALUE$", $"{value:N0}") : txt.Text;
                        break;
                    default:
                        var s = sprite;
                        var off = s.Offset;
                        s.ParentAnchor = root;
                        s.Offset = off;
                        width += s.Width;
                        break;
                }

                // width holds only the current sprite's width; if root X plus that width passes
                // the screen container's width, the root moves left so this sprite ends at the
                // edge, for example screen 1920 and width 300 give XOffset 1620.
                float screenWidth = Container.GetContainerByName("ScreenContainer").Width;
                if (root.Offset.X + width > screenWidth)
                {
                    root.XOffset = Container.GetContainerByName("ScreenContainer").Width - width;
                }

                IAlphable alphable = sprite;
                if (alphable != null)
                {
                    // Each copy is faded to zero alpha through the shared tweener.
                    _Tweener.Tween(alphable, new {Alpha=0f}, 1, .4f);
                }
                
                sprite.Visible = true;
            }

            // The root moves by MoveBy, and on completion only this group's copies, captured in
            // currentSprites, are hidden.
            _Tweener.Tween(root, new {Offset=root.Offset+_MoveBy}, 1)
                    .OnComplete(()=> {
                                        foreach (var sprite in currentSprites)
                                        {
                                            sprite.Visible = false;
                                        }
                                    });
        }

        public override void Dispose()
        {
            _Tweener.Dispose();

            base.Dispose();
        }
    }
}
