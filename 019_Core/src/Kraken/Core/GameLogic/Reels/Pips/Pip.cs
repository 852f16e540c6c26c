/*
 * Pip shows one sprite as a marker. Its alpha, dim colour and bounding box follow that sprite, and
 * moving the pip moves the sprite and rebuilds PipBox. PipWithButton instead wraps a Button made
 * from the sprite. When the button is pressed or released it raises its own OnPress or OnRelease
 * event and passes itself as the argument. It also forwards position, visibility, alpha and
 * dimming to the button or to the button's LIT sprite. Most members lock on the instance while
 * they touch the graphic or the button.
 */
using System;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Input;
using Kraken.Core.Interfaces;

namespace Kraken.Core.GameLogic.Reels.Pips
{
    public class Pip : GameObject, IAlphable
    {
        /// <summary>
        /// Stays null when the name-only constructor is used. Alpha handles that case, but
        /// DimStart, DimStop and PositionHasChanged need the graphic to be set.
        /// </summary>
        protected Sprite _Graphic;

        public virtual float Alpha
        {
            // Reads 0 when there is no graphic, and a set is ignored in that case.
            get => _Graphic?.Alpha ?? 0f;
            set
            {
                if (_Graphic != null)
                {
                    _Graphic.Alpha = value;
                }
            }
        }

        /// <summary>
        /// The undimmed colour that DimStop restores. Nothing in this file changes it from white.
        /// </summary>
        protected Colour _Colour = Colour.White;
        /// <summary>
        /// The graphic's rectangle, taken at construction and after each pip position change.
        /// Moving or resizing the sprite directly does not update it.
        /// </summary>
        protected Rect _PipBox;

        public Pip(string name = null) : base(name, true, false)
        {

        }

        public Pip(Sprite graphic, string name = null) : base(name, true, false)
        {
            lock (this)
            {
                _Graphic = graphic;
                _PipBox = new Rect(graphic.X, graphic.Y, graphic.Width, graphic.Height);
                // AddSprite registers the graphic with the GameObject. The box above is taken from
                // the sprite's position before the pip has been moved anywhere.
                AddSprite(graphic);
            }
        }

        public Rect PipBox => _PipBox;

        public virtual void HighlightStart()
        {
            //nothing to do here
        }

        public virtual void HighlightStop()
        {
            //nothing to do here
        }

        public virtual void DimStart()
        {
            lock (this)
            {
                // Dims to 40% grey at full opacity. DimStop later restores _Colour, not the colour
                // the sprite had before dimming, so any other colour the sprite had is lost.
                _Graphic.Colour = new Colour(0.4f, 0.4f, 0.4f, 1f);
            }
        }

        public virtual void DimStop()
        {
            lock (this)
            {
                _Graphic.Colour = _Colour;
            }
        }

        /// <summary>
        /// Copies the pip's X and Y onto the sprite, then rebuilds PipBox from the moved sprite so
        /// the box matches where the sprite now is.
        /// </summary>
        protected override void PositionHasChanged()
        {
            lock (this)
            {
                _Graphic.X = X;
                _Graphic.Y = Y;
                _PipBox = new Rect(_Graphic.X, _Graphic.Y, _Graphic.Width, _Graphic.Height);
            }
        }

        public virtual Sprite GetPipGraphic()
        {
            lock (this)
            {
                return _Graphic;
            }
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            //nothing to do here
        }
    }

    public class PipWithButton : Pip
    {
        public delegate void PipAction(Pip thepip);

        protected Button _PipButton;

        /// <summary>
        /// The getter returns base.Alpha, which reads _Graphic. This class's constructor leaves
        /// _Graphic null, so the getter gives 0 while the setter reaches the button.
        /// </summary>
        public override float Alpha
        {
            get => base.Alpha;
            set
            {
                base.Alpha = value;
                if (_PipButton != null)
                {
                    _PipButton.Alpha = value;
                }
            }
        }

        /// <summary>
        /// Calls the name-only base constructor with a null name, so _Graphic and _PipBox stay
        /// unset and the sprite exists only inside the button. The button takes its Z from the
        /// graphic, and the press and release handlers are attached here once.
        /// </summary>
        public PipWithButton(Sprite graphic) : base((string)null)
        {
            lock (this)
            {
                _PipButton = new Button(graphic.Z, graphic, null, null, null, null, null, null);
                _PipButton.OnPress += Pressed;
                _PipButton.OnRelease += Released;
                _PipButton.Visible = true;
            }
        }

        public event PipAction OnPress, OnRelease;

        public override void DimStart()
        {
            lock (this)
            {
                // Dims only the button's LIT sprite. The button's other sprites keep their colour.
                _PipButton.GetSprite(Button.ButtonSprites.LIT).Colour = new Colour(0.4f, 0.4f, 0.4f, 1f);
            }
        }

        public override void DimStop()
        {
            lock (this)
            {
                _PipButton.GetSprite(Button.ButtonSprites.LIT).Colour = _Colour;
            }
        }

        private void Pressed(ClickableObject b)
        {
            lock (this)
            {
                // Raises OnPress with this pip rather than the button. The handlers run while the
                // instance lock is held.
                OnPress?.Invoke(this);
            }
        }

        private void Released(ClickableObject b)
        {
            lock (this)
            {
                OnRelease?.Invoke(this);
            }
        }

        /// <summary>
        /// Moves only the button. The pip itself holds no graphic to move.
        /// </summary>
        protected override void PositionHasChanged()
        {
            lock (this)
            {
                _PipButton.SetPosition(X, Y);
            }
        }

        public override void SetPosition(float x, float y)
        {
            lock (this)
            {
                // Moves the button explicitly, then updates the pip's own position through the
                // base class.
                _PipButton.SetPosition(x, y);
                base.SetPosition(x, y);
            }
        }

        public override Sprite GetPipGraphic()
        {
            lock (this)
            {
                // Returns the LIT sprite. WinLine takes this sprite's centre as the point where a
                // line ends at this pip.
                return _PipButton.GetSprite(Button.ButtonSprites.LIT);
            }
        }

        public override bool Visible
        {
            get => base.Visible;
            set
            {
                // Visibility goes to the button first and then to the pip.
                _PipButton.Visible = value;
                base.Visible = value;
            }
        }

        public override void Dispose()
        {
            // Disposes the base first, then the button. Setting _PipButton to null makes a second
            // Dispose skip the button through the null-conditional call.
            base.Dispose();

            _PipButton?.Dispose();
            _PipButton = null;
        }
    }
}
