/*
 * Builds a debug panel in a window: a container whose top-left anchor carries a title, a
 * translucent background and a drag bar, with more content attached through the Add methods. Each
 * Add call first grows the container to fit the item's extent and then anchors the item below the
 * title, so the panel only gets larger. Pressing the drag bar subscribes MouseMove to mouse-moved
 * events and releasing it unsubscribes, and while subscribed the panel follows the pointer. Every
 * tracked object shares the panel's visibility and is disposed with it.
 */
using System.Collections.Generic;
using OpenTK;
using Kraken.Core.Events;
using Kraken.Core.Events;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Interfaces;
using Kraken.Core.Assets;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Input;
using Kraken.Core.Layout;

namespace Kraken.Core.Debugging
{
    class DebugMenu : Kraken.Core.Object
    {
        const float BACKGROUND_ALPHA = 0.4f;
        const float BUTTON_ALPHA = 0.6f;
        const float BUTTON_SCALE = 2f;

        /// <summary>
        /// Stops MouseMove being hooked or unhooked twice when press or release events repeat.
        /// </summary>
        bool _EventHooked = false;
        readonly Button _DragBtn;
        readonly Sprite _BackgroundSprite;
        Vector2 _DragVector = new Vector2(0, 0);
        /// <summary>
        /// False until the first mouse move after a press, which then records the pointer's offset
        /// from the drag bar in _DragVector.
        /// </summary>
        bool _VectorSet = false;
        readonly TextPrinter _TitlePrinter;
        readonly Container _MenuContainer;
        /// <summary>
        /// Every object created or added here, in insertion order; Visible and Dispose walk this
        /// list, so the menu owns added items.
        /// </summary>
        readonly List<GameObject> _GameObjects = new List<GameObject>();

        bool _Visible = true;

        public DebugMenu(int z, int windowId, string name)
        {
            IWindowInstance window = GraphicsManager.GetWindow(windowId);
            // Starts with zero width and height at the window's view offset; the WidthCheck and
            // HeightCheck calls below grow it to the title's size.
            this._MenuContainer = new Container($"{name}_DebuMenu",window.GetViewOffset().X, window.GetViewOffset().Y, 0, 0);
            _GameObjects.Add(_MenuContainer);
            _TitlePrinter = new TextPrinter(z+2,TextureManager.GetAltDebugFontAddress()) {Text = name, Scale = BUTTON_SCALE, HorizontalAlign = Sprite.HorizontalAlignment.CENTER };
            _TitlePrinter.ParentAnchor = _MenuContainer.TopLeftAnchor;
            _GameObjects.Add(_TitlePrinter);
            _BackgroundSprite = new Sprite(z, TextureManager.GetBlackPixel()) { Alpha = BACKGROUND_ALPHA, Width = _MenuContainer.Width, Height = _MenuContainer.Height, ParentAnchor = _MenuContainer.TopLeftAnchor };
            _GameObjects.Add(_BackgroundSprite);
            Sprite dragSprite = new Sprite(z + 1, TextureManager.GetBlackPixel()) { Height = _TitlePrinter.Height,Width = _MenuContainer.Width };
            _DragBtn = new Button(z+1, dragSprite) { ParentAnchor = _MenuContainer.TopLeftAnchor, Scale = BUTTON_SCALE, Alpha = BUTTON_ALPHA };
            _GameObjects.Add(_DragBtn);
            _DragBtn.OnPress += (ClickableObject button) =>
            {
                if (_EventHooked)
                    return;
                EventsService.HookEvent(Defined.Input.MouseMoved, MouseMove);
                _VectorSet = false;
                _EventHooked = true;
            };
            _DragBtn.OnRelease += (ClickableObject button) =>
            {
                if (!_EventHooked)
                    return;
                EventsService.UnHookEvent(Defined.Input.MouseMoved, MouseMove);
                _EventHooked = false;
            };
            WidthCheck(_TitlePrinter.Width);
            HeightCheck(_TitlePrinter.Height);
            // _Visible starts true, so this is a real change and pushes hidden state and disabled
            // input to every object built above.
            Visible = false;
        }

        public override void Dispose()
        {
            foreach (GameObject go in _GameObjects)
            {
                go.Dispose();
            }

        }

        void MouseMove(object obj)
        {
            object[] data = (object[]) obj;
            float x = (float)data[0];
            float y = (float)data[1];
            if (!_VectorSet)
            {
                // Captured once per drag so the point grabbed stays under the pointer instead of
                // the menu jumping to the cursor.
                _DragVector = new Vector2(x, y) - _DragBtn.Position;                
                _VectorSet = true;
            }
            _MenuContainer.Position =  new Vector2(x, y) - _DragVector;
        }

        public bool Visible
        {
            get { return _Visible; }
            set
            {
                // Assigning the value already held does nothing, so objects whose visibility was
                // changed elsewhere are not overwritten.
                if(_Visible == value)
                    return;
                _Visible = value;
                foreach (GameObject go in _GameObjects)
                {
                    go.Visible = _Visible;
                }
                _DragBtn.InputEnabled = value;
            }
        }

        public Vector2 Position
        {
            get { return _MenuContainer.Position; }
            set { _MenuContainer.Position = value; }
        }

        public void AddContainer(Container cont)
        {
            WidthCheck(cont.Width + cont.Offset.X);
            HeightCheck(cont.Height + cont.Offset.Y);
            AddObjectToMenu(cont);
        }

        public void AddTextPrinter(TextPrinter txtPrinter)
        {
            WidthCheck(txtPrinter.Width + txtPrinter.Offset.X);
            HeightCheck(txtPrinter.Height + txtPrinter.Offset.Y);
            AddObjectToMenu(txtPrinter);

        }
        public void AddSprite(Sprite sprt)
        {
            // Sprites are measured at their scaled size, buttons at their hit box and other items
            // at raw Width and Height, each plus its offset.
            WidthCheck(sprt.Width * sprt.ScaleX + sprt.Offset.X);
            HeightCheck(sprt.Height * sprt.ScaleY + sprt.Offset.Y);
            AddObjectToMenu(sprt);
        }

        public void AddButton(Button btn)
        {
            WidthCheck(btn.HitBoxWidth + btn.Offset.X);
            HeightCheck(btn.HitBoxHeight + btn.Offset.Y);
            AddObjectToMenu(btn);
        }

        void AddObjectToMenu(GameObject obj)
        {
            // The item moves down by the title's unscaled height only after the size checks, which
            // already reserve the title's scaled height.
            obj.Offset = new Vector2(obj.Offset.X, obj.Offset.Y + _TitlePrinter.Height);
            obj.ParentAnchor = _MenuContainer.TopLeftAnchor;
            _GameObjects.Add(obj);
        }

        public void WidthCheck(float width)
        {
            // Only grows: a width at or under the current one is ignored.
            if(width <= _MenuContainer.Width)
            {
                return;
            }
            SetWidth(width);
        }

        internal void SetWidth(float width)
        {
            if(_MenuContainer.Width == width)
            {
                return;
            }

            _MenuContainer.Width = width;
            _BackgroundSprite.Width = width;
            // The lit sprite width is divided by the button's X scale so its drawn width matches
            // the menu; a 200-wide menu with ScaleX 2 gives a sprite width of 100.
            _DragBtn.GetSprite(Button.ButtonSprites.LIT).Width = (width / _DragBtn.ScaleX);
            // With centre alignment this keeps the title in the middle of the new width.
            _TitlePrinter.XOffset = width / 2;
        }

        public void HeightCheck(float height)
        {
            // The needed height is the content height plus the title's scaled height; with a title
            // height of 8, ScaleY 2 and content reaching 50, the menu grows only if it is under
            // 66.
            if(height + _TitlePrinter.Height*_TitlePrinter.ScaleY <= _MenuContainer.Height)
            {
                return;
            }
            SetHeight(height);
        }

        public void SetHeight(float height)
        {
            if(height == _MenuContainer.Height)
            {
                return;
            }

            // The stored container height includes the title's scaled height on top of the content
            // height passed in.
            _MenuContainer.Height = height + _TitlePrinter.Height*_TitlePrinter.ScaleY;
            _BackgroundSprite.Height = height + _TitlePrinter.Height;
        }
    }
}
