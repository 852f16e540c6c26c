/*
 * Controls one crow ambient that flies sideways at a set speed and disposes itself once it leaves
 * the screen. The crow built from the package acts as a template: it finds its sprite, its
 * optional button and its optional explosion. Clone builds independent crows through the private
 * constructor. That constructor adds the parts as children, randomises the starting frame, and
 * wires the button so a press plays the explosion and hides the crow. Clones stay still until
 * Activate sets _Active, which CanUpdate checks.
 */
using System;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.ErrorManagement.Exceptions;
using Kraken.Core.Events;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Graphics.Sprites.Effects;
using Kraken.Core.Input;
using Core.Interfaces.Towns.Objects.Ambients;
using Kraken.Core.GameLogic;
using Kraken.Core;
using OpenTK;
using T01.Interfaces.Ambients;

namespace T01.Objects.Ambients
{
    [ObjectTag("T01Crow")]
    public sealed class Crow : CustomObject, ICrow
    {
        private readonly AnimSprite _Sprite;
        private readonly float _RightLimit;

        // Optional
        private readonly AnimSprite _Explosion;
        private readonly Button _Button;


        private bool _Active;
        private float _XSpeed;

        private static readonly Random _Rng = new Random();

        public Crow(ParsedPackage package) : base(package)
        {
            var spriteName = package.GetValue<string>("CrowSpriteName");

            // The sprite named by CrowSpriteName is required; without it the layout is rejected.
            this._Sprite = Get<AnimSprite>(spriteName);
            if (this._Sprite == null)
            {
                throw new BadLayoutXML("Crow needs a Sprite attached with the name define in CrowSpriteName");
            }

            // The button and the explosion may both be missing; most members check _Button before
            // using it.
            this._Button = this.Get<Button>();

            // Explosion and button can be null
            var explosionName = package.GetValue<string>("ExplosionSpriteName");
            this._Explosion = this.Get<AnimSprite>(explosionName);

            _RightLimit = package.GetValue<float>("XLimit");
        }

        private Crow(AnimSprite crow, Button button, AnimSprite explosion, float xLimit) : base()
        {
            Add(this._Sprite = crow);
            var frameRange = this._Sprite.UpperFrameBound - this._Sprite.LowerFrameBound;
            // Random frame from the lower bound up to, but not including, the upper bound, so
            // crows spawned together flap out of step.
            this._Sprite.CurrentFrame = this._Sprite.LowerFrameBound + _Rng.Next(frameRange);

            Add(this._Button = button);
            if (this._Button != null)
            {
                // The press handler is attached only here, so only clones react to presses.
                this._Button.OnPress += OnExplodePressed;
            }

            Add(this._Explosion = explosion);
            // When the explosion animation ends the whole crow is disposed, completing the
            // sequence that OnExplodePressed starts.
            this._Explosion?.AddEndAction(a => Dispose(), false);

            this._RightLimit = xLimit;
        }

        private void OnExplodePressed(ClickableObject button)
        {
            _Explosion.Offset = Offset;
            _Explosion.Visible = true;
            _Explosion.Restart();

            // Turning input off stops a second press from restarting the explosion while it plays.
            _Button.InputEnabled = false;
            _Sprite.Visible = false;
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            if (IsDisposed())
            {
                return;
            }

            // Speed is in units per second, so -120 moves the crow 2 units left in a 1/60 s frame.
            XOffset += _XSpeed*(float)timeSinceLastUpdate.TotalSeconds;
            _Sprite.XOffset = XOffset;

            if (this._Button != null)
            {
                this._Button.XOffset = _Sprite.XOffset;
            }

            // Check if we need to dispose
            if (_XSpeed > 0 && _XOffset > _RightLimit || 
                _XSpeed < 0 && _XOffset < -_Sprite.Width)
            {
                // A crow moving right is removed once its offset passes _RightLimit; one moving
                // left is removed once it is a full sprite width past zero.
                Dispose();
            }
        }

        public override bool CanUpdate()
        {
            return base.CanUpdate() && _Active;
        }

        public void Activate()
        {
            _Active = true;
            if (_Button != null)
            {
                _Button.InputEnabled = true;
            }

            Visible = true;
            _Sprite.Visible = true;
            _Sprite.Playing = true;
        }

        public IAmbient Clone()
        {
            Button button = null;
            if (_Button != null)
            {
                // The LIT sprite's size is read and set on the copy, so the copied sprite keeps
                // the original's size.
                var buttonSize = _Button.GetSprite(Button.ButtonSprites.LIT).Size;

                var buttonSprite = _Button.GetSprite(Button.ButtonSprites.LIT).Copy() as Sprite;
                buttonSprite.Size = buttonSize;

                _Button.GetSprite(Button.ButtonSprites.LIT).Size = buttonSize;
                // The clone's button is built from this single sprite, with the other sprite
                // arguments null, and keeps the original's Z and ParentAnchor.
                button = new Button(_Button.Z, buttonSprite, null, null) {ParentAnchor = _Button.ParentAnchor};
            }

            return new Crow(_Sprite.Copy() as AnimSprite, button, _Explosion?.Copy() as AnimSprite, _RightLimit);
        }

        public void SetInitialOffset(Vector2 offset)
        {
            Offset = offset;
            _Sprite.Offset = offset;
            if (_Button != null)
            {
                _Button.Offset = offset;
            }
        }

        public void SetScale(Vector2 scale)
        {
            // A negative X scale mirrors the crow, and CrowSpawner uses this for one flight
            // direction.
            _Sprite.ScaleX = scale.X;
            _Sprite.ScaleY = scale.Y;

            if (_Button != null)
            {
                _Button.ScaleX = scale.X;
                _Button.ScaleY = scale.Y;
            }
        }

        public void SetSpeed(float speed)
        {
            _XSpeed = speed;
        }

        public void SetEnabled(bool toEnable)
        {
            _Button.InputEnabled = toEnable;
        }
    }
}
