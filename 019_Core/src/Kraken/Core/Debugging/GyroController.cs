/*
 * Provides a draggable debug panel that stands in for a gravity sensor: the user drags a dial
 * inside a white square, and while the Activate toggle is on, each Update sends the dial's
 * displacement as gravity data through the GravitySensorChange event. The constructor sizes the
 * panel's container from the window, creates the background and buttons, defines the event if it
 * is not yet registered, and hooks mouse release until Dispose. Showing or hiding the panel
 * recentres it, and only a visible panel listens to mouse moves. Window dragging and dial dragging
 * share one flag that marks when the pointer offset has been captured.
 */
using System;
using System.Collections.Generic;
using OpenTK;
using Kraken.Core.Assets;
using Kraken.Core.ErrorManagement;
using Kraken.Core.Events;
using Kraken.Core.Events;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Interfaces;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Input;
using Kraken.Core.Layout;

namespace Kraken.Core.Debugging
{
    internal class GyroController : GameObject
    {
        /// <summary>
        /// Divisors that turn the dial's pixel displacement into sensor values; the smaller Y
        /// divisor gives more output per pixel.
        /// </summary>
        const float GYRO_X_SCALE_FACTOR = 100f;
        const float GYRO_Y_SCALE_FACTOR = 30f;
        const int WIDTH_VAL = 2;
        const int HEIGHT_VAL = 3;
        bool _GyroActive = false;
        readonly Container _MenuContainer;
        Sprite _Background;
        Sprite _GyroBackground;
        bool _DraggingWindow;
        Vector2 _WinDragOffset;
        bool _DraggingDial;
        Vector2 _DialOffset;
        /// <summary>
        /// Shared by window and dial dragging: false until the first mouse move of a drag stores
        /// the pointer's offset from the grabbed button.
        /// </summary>
        bool _OffsetSet;

        readonly int _WinID;
        readonly List<Button> _GyroButtons;
        Button _DialBtn;
        Button _DragBtn;
        /// <summary>
        /// The dial's centred offset from the container's centre anchor; SetGyroParameteres
        /// measures displacement from it.
        /// </summary>
        private Vector2 _DialOrigin;
        public GyroController(int zVal, int windowID) : base(true, false)
        {
            Z = zVal;
            _WinID = windowID;
            _GyroButtons = new List<Button>();
            IWindowInstance window = GraphicsManager.GetWindow(windowID);
            // The panel sits a quarter of the window's target size in from the top-left and is
            // half as wide and a third as tall as that size.
            _MenuContainer = new Container("GyroContainer", window.GetTargetSize().Width / 4f, window.GetTargetSize().Height / 4f, window.GetTargetSize().Width / 2f,window.GetTargetSize().Height / 3f);
            _OffsetSet=false;
            _DraggingDial=false;
            _DialOffset = new Vector2(0,0);
            _DraggingWindow = false;
            _WinDragOffset = new Vector2(0,0);
            CreateBackground();
            CreateButtons();
            
            // Defining the event only when absent lets SetGyroParameteres trigger it without
            // defining it twice.
            if (!EventsService.IsEventRegistered(Defined.Input.Mobile.GravitySensorChange))
            {
                EventsService.DefineEvent(Defined.Input.Mobile.GravitySensorChange, EventsService.EventType.ENGINE);    
            }
            // Hooked here rather than with visibility, so a dial drag ends on any mouse release
            // until Dispose unhooks it.
            EventsService.HookEvent(Defined.Input.MouseReleased, MouseRelease);
            // Goes through SetMenuVisible, which hides every part and unhooks mouse moves.
            this.Visible = false;
        }

        public override void Dispose()
        {
            EventsService.UnHookEvent(Defined.Input.MouseReleased, MouseRelease);
            base.Dispose();
            _Background.Dispose();
            _Background = null;
            foreach (Button btn in _GyroButtons)
            {
                btn.Dispose();
            }
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            // The sensor event fires on each update only while Activate has toggled the override
            // on.
            if(!_GyroActive)
                return;
            SetGyroParameteres();
        }

        public override bool Visible 
        { 
            get
            {
                return base.Visible;
            }
            set
            {
                SetMenuVisible(value);
            } 
        }

        void SetMenuVisible(bool vis)
        {
            base.Visible = vis;
            // Position is reset on every show or hide, so a dragged panel returns to the
            // quarter-window point.
            this._MenuContainer.X = GraphicsManager.GetWindow(_WinID).GetTargetSize().Width / 4f;
            this._MenuContainer.Y = GraphicsManager.GetWindow(_WinID).GetTargetSize().Height / 4f;
            // MouseMove is subscribed only while visible, so a hidden panel ignores pointer
            // motion.
            if (vis)
            {
                EventsService.HookEvent(Defined.Input.MouseMoved, MouseMove);
            }else
            {
                EventsService.UnHookEvent(Defined.Input.MouseMoved,MouseMove);
            }

            _Background.Visible = vis;
            _GyroBackground.Visible = vis;
            foreach (Button btn in _GyroButtons)
            {
                btn.Visible = vis;
                // Input follows visibility so hidden buttons, the dial included, cannot be
                // pressed.
                btn.InputEnabled = vis;
            }
        }

        void CreateBackground()
        {
            _Background = new Sprite(TextureManager.GetBlackPixel())
            {
                Width = this._MenuContainer.Width,
                Height = this._MenuContainer.Height,
                Z = this.Z,
                Alpha = 0.4f,
                ParentAnchor = _MenuContainer.TopLeftAnchor,
                Visible = false
            };
            // The initializer's Z = Z + 1 runs after the constructor, so this square ends one
            // layer above the panel, not two; it is centred on the container at half the
            // background's size.
            _GyroBackground = new Sprite(Z + 2, TextureManager.GetWhitePixel())
            {
                ParentAnchor = _MenuContainer.CenterAnchor,
                Z = Z + 1,
                VerticalAlign = Sprite.VerticalAlignment.CENTER,
                HorizontalAlign = Sprite.HorizontalAlignment.CENTER,
                Width = _Background.Width / 2f,
                Height = _Background.Height / 2f,
                Visible = false
            };
            
        }

        void CreateButtons()
        {
            string txtBtn = TextureManager.GetDebugFontAddress();
            float txtScaleX = 1f;
            float txtScaleY = 1f;
            // Drag, Close, Activate and Reset are text buttons over transparent hit sprites, each
            // pinned to one container corner.
            _DragBtn = new TextButton(Z+1, txtBtn, new Sprite(TextureManager.GetTransparentPixel()){Width = 60, Height=15})
            {
                ParentAnchor = _MenuContainer.TopLeftAnchor,
                Text = "Drag",
                ScaleX = txtScaleX,
                ScaleY = txtScaleY,
                Visible = false
            };
            _GyroButtons.Add(_DragBtn);
            TextButton closeBtn = new TextButton(Z+1, txtBtn, new Sprite(TextureManager.GetTransparentPixel()){Width = 70, Height=15})
            {
                ParentAnchor = _MenuContainer.TopRightAnchor,
                Text = "Close",
                ScaleX = txtScaleX,
                ScaleY = txtScaleY,
                Visible = false
            };
            // Shifted left by its text width so the label ends at the right edge instead of
            // starting there.
            closeBtn.Offset = new Vector2(-closeBtn.ButtonTextPrinter.Width, 0);
            _GyroButtons.Add(closeBtn);
            
            TextButton activateBtn = new TextButton(Z+1, txtBtn, new Sprite(TextureManager.GetTransparentPixel()){Width = 120, Height=15})
            {
                ParentAnchor = _MenuContainer.BottomLeftAnchor,
                Text = "Activate",
                ScaleX = txtScaleX,
                ScaleY = txtScaleY,
                Visible = false
            };
            // Lifted by the text height so the label sits inside the bottom edge.
            activateBtn.Offset= new Vector2(0, -activateBtn.ButtonTextPrinter.Height);
            _GyroButtons.Add(activateBtn);
            TextButton resetBtn = new TextButton(Z+1, txtBtn, new Sprite(TextureManager.GetTransparentPixel()){Width = 70, Height=15})
            {
                ParentAnchor = _MenuContainer.BottomRightAnchor,
                Text = "Reset",
                ScaleX = txtScaleX,
                ScaleY = txtScaleY,
                Visible = false
            };
            // Shifted left and up so the label fits inside the bottom-right corner.
            resetBtn.Offset = new Vector2(-resetBtn.ButtonTextPrinter.Width, -resetBtn.ButtonTextPrinter.Height);
            _GyroButtons.Add(resetBtn);

            // The dial is a black block a third as wide and half as tall as the white square.
            Sprite dialSprite = new Sprite(Z+2, TextureManager.GetBlackPixel()){Height=_GyroBackground.Height/2, Width=_GyroBackground.Width/3};
            Button dialButton = new Button(Z+2, dialSprite)
            {
                ParentAnchor = _MenuContainer.CenterAnchor,
                Offset = new Vector2(-dialSprite.Width/2, -dialSprite.Height/2),
                Visible = false
            };
            // Taken after centring the dial on the container's centre anchor by half its size;
            // Reset restores this offset and SetGyroParameteres treats it as zero displacement.
            _DialOrigin = new Vector2(dialButton.XOffset, dialButton.YOffset);
            _DialBtn = dialButton;
            _GyroButtons.Add(dialButton);
            //SubscribeEvents
            closeBtn.OnPress += button =>
            {
                Visible = false;
            };
            // Starting a window drag clears _OffsetSet so the first move captures a fresh grab
            // offset.
            _DragBtn.OnPress += (button) =>
            {
                _DraggingWindow = true;
                _OffsetSet = false;
            };
            _DragBtn.OnRelease += (button) =>
            {
                _DraggingWindow = false;
            };
            activateBtn.OnPress += (button) =>
            {
                // Toggles the override and relabels the button with the action the next press will
                // take.
                _GyroActive = !_GyroActive;
                activateBtn.Text = _GyroActive ? "Deactivate": "Activate";
                Logger.Log(Logger.LogType.DEBUG, $"Gyro Overide: {activateBtn.Text}");
            };
            resetBtn.OnPress += (button) =>
            {
                dialButton.Offset = new Vector2(-dialSprite.Width/2, -dialSprite.Height/2);
            };
            // The dial has no release handler; MouseRelease ends its drag.
            dialButton.OnPress += (button) =>
            {
                _DraggingDial = true;
                _OffsetSet = false;
            };
        }
        

        void MouseMove(object obj)
        {
            object[] data = (object[])obj;
            float x = (float)data[0];
            float y = (float)data[1];
            // Window dragging takes precedence, so while both flags are set only the panel moves.
            if(_DraggingWindow)
            {
                if(!_OffsetSet){
                    // Captured once per drag so the grabbed point of the drag button stays under
                    // the pointer.
                    _WinDragOffset = new Vector2(x,y) - _DragBtn.Position;
                    _OffsetSet = true;
                }
                _MenuContainer.X = (x - _WinDragOffset.X);
                _MenuContainer.Y = (y - _WinDragOffset.Y);
                return;
            }
            if(_DraggingDial)
            {
                if(!_OffsetSet){
                    _DialOffset = new Vector2(x,y) - _DialBtn.Position;
                    _OffsetSet = true;
                }
                // The dial's position is stored relative to the container's centre anchor, which
                // its offset is measured from.
                _DialBtn.XOffset = (x - _DialOffset.X) - _MenuContainer.CenterAnchor.X;
                _DialBtn.YOffset = (y - _DialOffset.Y) - _MenuContainer.CenterAnchor.Y;
                // Clamps the dial inside the white square: with a square 200 wide and a dial hit
                // box 40 wide, XOffset stays between -100 and 60, so neither dial edge passes the
                // square's sides.
                if(_DialBtn.XOffset <= -(_GyroBackground.Width/2))
                {
                    _DialBtn.XOffset = -(_GyroBackground.Width/2);

                }else if(_DialBtn.XOffset >= (_GyroBackground.Width/2 - _DialBtn.HitBoxWidth))
                {
                    _DialBtn.XOffset = (_GyroBackground.Width/2 - _DialBtn.HitBoxWidth);
                }
                // The same clamp vertically, using the square's height and the dial's hit box
                // height.
                if(_DialBtn.YOffset <= -(_GyroBackground.Height/2))
                {
                    _DialBtn.YOffset = -(_GyroBackground.Height/2);
                }else if(_DialBtn.YOffset >= (_GyroBackground.Height/2 - _DialBtn.HitBoxHeight))
                {
                    _DialBtn.YOffset = (_GyroBackground.Height/2 - _DialBtn.HitBoxHeight);
                }
            }
            
            
        }

        void SetGyroParameteres()
        {
            // Displacement is origin minus offset, so moving the dial right or down gives negative
            // values; 50 pixels right gives x = -50 / 100 = -0.5, and 15 pixels down gives y = -15
            // / 30 = -0.5.
            Vector2 dialPos = _DialOrigin - _DialBtn.Offset;
            float x = dialPos.X/GYRO_X_SCALE_FACTOR;
            float y = dialPos.Y/GYRO_Y_SCALE_FACTOR;
            // Z is held at standard gravity, 9.81 m/s².
            float z = 9.81f;
            float[] gyroData = new float[3]{x,y,z};
            EventsService.TriggerEvent(Defined.Input.Mobile.GravitySensorChange, gyroData);
        }

        void MouseRelease(object data)
        {
            // Only the dial drag ends here; the window drag ends through the drag button's own
            // release.
            if(_DraggingDial)
                _DraggingDial=false;
        }
    }
}
