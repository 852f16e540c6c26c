/*
 * A text box whose nine-patch background tweens to fit its text, with a text container and a
 * background container that follow the box's anchor and offset. The constructor finds both
 * containers by name and aligns them for the expand direction. When an Area is given, it pins them
 * to a corner or the center of that area and takes the area's size as the limit. ChangeText hides
 * the text, measures it unbound, and tweens the background to the text size plus a border. It then
 * sizes the text container to the background minus the border and shows the text again. ChangeSize
 * ends any running tween before starting its own.
 */
using System;
using Kraken.Core;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Glide;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Layout;
using OpenTK;
using Core.Interfaces.Core.Animations;

namespace Core.Common.Objects.Tutorials
{
    [ObjectTag("NinePatchTextBox")]
    public sealed class NinePatchTextBox : CustomObject, ITextBox
    {
        private enum ExpandDirection
        {
            LEFT_UP,
            LEFT_DOWN,
            RIGHT_UP,
            RIGHT_DOWN,
            CENTER
        }

        private readonly Container _TextContainer;
        private readonly TextPrinter _TextPrinter;
        private readonly Container _BackgroundContainer;
        private readonly NinePatchSprite _NinePatchBackground;

        /// <summary>
        /// Size limit for ChangeSize, applied only when both components are positive.
        /// </summary>
        private readonly Vector2 _MaxSize;
        /// <summary>
        /// Total padding between the text and the background edge; half of it is used on each side.
        /// </summary>
        private readonly Vector2 _TextBorderBuffer;
        private readonly ExpandDirection _ExpandDirection;

        public override Anchor ParentAnchor
        {
            get => base.ParentAnchor;
            set
            {
                base.ParentAnchor = value;
                // The containers are assigned only in the constructor body, so a set that runs
                // before then finds them null.
                if (_TextContainer != null)
                {
                    _TextContainer.ParentAnchor = value;
                }

                if (_BackgroundContainer != null)
                {
                    _BackgroundContainer.ParentAnchor = value;
                }
            }
        }

        public override Vector2 Offset
        {
            get => base.Offset;
            set
            {
                base.Offset = value;
                if (_TextContainer != null)
                {
                    // Both containers get the same offset here, so after construction this
                    // replaces any TextOffset or Area-based shift of the text container.
                    _TextContainer.Offset = value;
                }

                if (_BackgroundContainer == null)
                {
                    return;
                }

                _BackgroundContainer.Offset = value;
            }
        }

        public NinePatchTextBox(ParsedPackage package) : base(package, true, false)
        {
            _TextContainer = Get<Container>(Name + "-TextContainer");
            _TextContainer.ParentAnchor = ParentAnchor;
            // This is overwritten below when the package supplies an Area.
            _TextContainer.Offset = Offset + GetValue<Vector2>("TextOffset");
            _BackgroundContainer = Get<Container>(Name + "-Container");
            _BackgroundContainer.ParentAnchor = ParentAnchor;
            _BackgroundContainer.Offset = Offset;
            _MaxSize = GetValue<Vector2>("MaxSize");
            _ExpandDirection = GetValue<ExpandDirection>("Direction");
            SetContainerAlignment();

            if (!package.TryGetValue("TextBorderBuffer", out _TextBorderBuffer))
            {
                // The default of (40, 20) leaves 20 horizontally and 10 vertically on each side of
                // the text.
                _TextBorderBuffer = new Vector2(40, 20);
            }

            if (package.TryGetValue("Area", out Rect area))
            {
                // Each direction places both containers on the area corner opposite the named
                // direction and moves the text container half the border inward. An area at (100,
                // 50) sized (200, 80) with LEFT_UP puts the background at (300, 130) and the text
                // at (280, 120).
                switch (_ExpandDirection)
                {
                    case ExpandDirection.LEFT_UP:
                        Vector2 offset1 = area.TopLeft() + new Vector2(area.Width, area.Height);
                        _BackgroundContainer.Offset = offset1;
                        _TextContainer.Offset = offset1 + new Vector2(- _TextBorderBuffer.X / 2 ,- _TextBorderBuffer.Y / 2);
                        break;
                    case ExpandDirection.LEFT_DOWN:
                        Vector2 offset2 = area.TopLeft() + new Vector2(area.Width, 0);
                        _BackgroundContainer.Offset = offset2;
                        _TextContainer.Offset = offset2 + new Vector2(-_TextBorderBuffer.X / 2 ,+ _TextBorderBuffer.Y / 2);
                        break;
                    case ExpandDirection.RIGHT_UP:
                        Vector2 offset3 = area.TopLeft() + new Vector2(0, area.Height);
                        _BackgroundContainer.Offset = offset3;
                        _TextContainer.Offset = offset3 + new Vector2(+_TextBorderBuffer.X / 2 , -_TextBorderBuffer.Y / 2);
                        break;
                    case ExpandDirection.RIGHT_DOWN:
                        _BackgroundContainer.Offset = area.TopLeft();
                        _TextContainer.Offset = area.TopLeft() + _TextBorderBuffer / 2;
                        break;
                    case ExpandDirection.CENTER:
                        // CENTER puts both containers at the area center with no border shift.
                        _BackgroundContainer.Offset = _TextContainer.Offset = area.TopLeft() + new Vector2(area.Width / 2, area.Height / 2);
                        break;
                }

                // An Area overrides MaxSize with its own size.
                _MaxSize = area.Size();
            }

            _TextPrinter = Get<TextPrinter>();
            _NinePatchBackground = Get<NinePatchSprite>();
            _TextPrinter.VerticalAlign = Sprite.VerticalAlignment.CENTER;
            _TextPrinter.HorizontalAlign = Sprite.HorizontalAlignment.CENTER;
            _TextPrinter.TextAlign = TextPrinter.TextAlignment.CENTER;
            _TextPrinter.TextContainer = _TextContainer;
        }

        private void SetContainerAlignment()
        {
            switch (_ExpandDirection)
            {
                case ExpandDirection.LEFT_UP:
                    _BackgroundContainer.HorizontalAlignment = _TextContainer.HorizontalAlignment = Container.HAlignment.LEFT;
                    _BackgroundContainer.VerticalAlignment = _TextContainer.VerticalAlignment = Container.VAlignment.TOP;
                    break;
                case ExpandDirection.LEFT_DOWN:
                    _BackgroundContainer.HorizontalAlignment = _TextContainer.HorizontalAlignment = Container.HAlignment.LEFT;
                    _BackgroundContainer.VerticalAlignment = _TextContainer.VerticalAlignment = Container.VAlignment.BOTTOM;
                    break;
                case ExpandDirection.RIGHT_UP:
                    _BackgroundContainer.HorizontalAlignment = _TextContainer.HorizontalAlignment = Container.HAlignment.RIGHT;
                    _BackgroundContainer.VerticalAlignment = _TextContainer.VerticalAlignment = Container.VAlignment.TOP;
                    break;
                case ExpandDirection.RIGHT_DOWN:
                    _BackgroundContainer.HorizontalAlignment = _TextContainer.HorizontalAlignment = Container.HAlignment.RIGHT;
                    _BackgroundContainer.VerticalAlignment = _TextContainer.VerticalAlignment = Container.VAlignment.BOTTOM;
                    break;
                case ExpandDirection.CENTER:
                    _BackgroundContainer.HorizontalAlignment = _TextContainer.HorizontalAlignment = Container.HAlignment.CENTER;
                    _BackgroundContainer.VerticalAlignment = _TextContainer.VerticalAlignment = Container.VAlignment.CENTER;
                    break;
            }
        }

        public void ChangeText(string newText, TimeSpan time ,Action finishAction = null)
        {
            _NinePatchBackground.Visible = true;
            _TextPrinter.Visible = false;
            // Unbinding and unlocking the printer before setting the text means Width and Height
            // below are read with no container bound to it.
            _TextPrinter.TextContainer = null;
            _TextPrinter.ContainerLocked = false;
            _TextPrinter.Text = newText;
        
            // Text measuring 150 by 30 with the default border gives a target of (190, 50); null
            // or empty text shrinks the background to zero.
            Vector2 newSize = new Vector2(_TextPrinter.Width + _TextBorderBuffer.X,_TextPrinter.Height + _TextBorderBuffer.Y);
            if (string.IsNullOrEmpty(newText))
            {
                newSize = Vector2.Zero;
            }

            ChangeSize(newSize,time, () =>
            {
                // Runs when the tween ends. The text area becomes the background container's size
                // minus the border, never below 0. Only then is the printer rebound, locked and
                // shown, before the caller's action runs.
                _TextContainer.Width = Math.Max(0,_BackgroundContainer.Width - _TextBorderBuffer.X);
                _TextContainer.Height = Math.Max(0,_BackgroundContainer.Height - _TextBorderBuffer.Y);
                _TextPrinter.TextContainer = _TextContainer;
                _TextPrinter.ContainerLocked = true;
                _TextPrinter.Visible = true;
                finishAction?.Invoke();
            });
        }

        public void ChangeSize(Vector2 newSize, TimeSpan time ,Action finishAction = null)
        {
            // The printer stays hidden after this unless finishAction shows it, as ChangeText's
            // callback does.
            _NinePatchBackground.Visible = true;
            _TextPrinter.Visible = false;
            // Ends any tween still running before the new one starts, so repeated calls do not
            // overlap.
            _Tweener.CancelAndComplete();
            if (_MaxSize.X > 0 && _MaxSize.Y > 0)
            {
                // Clamps per axis: MaxSize (300, 100) with a request of (400, 50) gives (300, 50).
                newSize = new Vector2(Math.Min(_MaxSize.X, newSize.X), Math.Min(_MaxSize.Y, newSize.Y));
            }

            _Tweener
                .Tween(_NinePatchBackground,new { Width = newSize.X, Height = newSize.Y }, (float)time.TotalSeconds)
                .OnComplete(finishAction);
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            
        }

        /// <summary>
        /// Instance field initializers run before the base constructor, so the tweener exists
        /// before any constructor body runs.
        /// </summary>
        private readonly Tweener _Tweener = new Tweener(true);

        public void Skip()
        {
            _Tweener.CancelAndComplete();
        }

        public override void Dispose()
        {
            base.Dispose();
            _Tweener?.Dispose();
        }
    }
}
