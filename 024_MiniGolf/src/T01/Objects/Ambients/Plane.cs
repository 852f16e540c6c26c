/*
 * Controls a plane ambient that crosses the screen sideways while its height changes linearly with
 * its X position. The plane built from the package is a template. Clone copies it through the
 * private constructor with its own sprite, and callers then set scale and speed and call Activate.
 * SetSpeed chooses the starting edge and, for left-to-right flight, a rotation along TargetOffset.
 * Update moves the plane, recomputes its Y and disposes it once it has left the screen.
 */
using System;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.ErrorManagement.Exceptions;
using Kraken.Core.Graphics.Sprites;
using Core.Interfaces.Towns.Objects.Ambients;
using Kraken.Core.GameLogic;
using Kraken.Core;
using OpenTK;
using T01.Interfaces.Ambients;

namespace T01.Objects.Ambients
{
    [ObjectTag("T01Plane")]
    public sealed class Plane : CustomObject, IPlane
    {
        private readonly Sprite _Sprite;
        private readonly float _XLimit;

        private readonly Vector2 _TargetOffset;
        private readonly float _RightStartX;
        private readonly float _MinimumYOffset;
 
        private bool _Active;
        private float _XSpeed;

        public Plane(ParsedPackage package) : base(package)
        {
            _XLimit = package.GetValue<float>("XLimit");
            _TargetOffset = package.GetValue<Vector2>("TargetOffset");
            _RightStartX = package.GetValue<float>("RightStartX");
            _MinimumYOffset = package.GetValue<float>("MinimumYOffset");

            this._Sprite = Get<Sprite>();

            // Planes start hidden and still, because CanUpdate stays false until Activate.
            Visible = false;
            _Active = false;
        }

        private Plane(Plane fromCopy) : base()
        {
            // Each clone needs its own sprite, so the template's sprite is copied and added as a
            // child.
            _Sprite = fromCopy._Sprite.Copy() as Sprite;
            Add(_Sprite);

            _XLimit = fromCopy._XLimit;
            _TargetOffset = fromCopy._TargetOffset;
            _RightStartX = fromCopy._RightStartX;
            _MinimumYOffset = fromCopy._MinimumYOffset;

            Visible = false;
            _Active = false;
        }

        public void SetScale(Vector2 scale)
        {
            _Sprite.ScaleX = scale.X;
            _Sprite.ScaleY = scale.Y;
        }

        public void SetSpeed(float speed)
        {
            _XSpeed = speed;
            
            // Left to right
            if (speed > 0)
            {
                var newTarget = _TargetOffset;
                newTarget.Normalize();
                
                // Angle of TargetOffset from the positive X axis, since the second Atan2 is zero;
                // (100, 50) gives about 0.46 rad, and (100, -50) gives about -0.46, shifted to
                // about 5.82 so it lies in [0, 2π).
                var rads = Math.Atan2(newTarget.Y, newTarget.X) - Math.Atan2(0, 1);
                if (rads < 0)
                {
                    rads += 2 * Math.PI;
                }

                _Sprite.Rotation = (float) rads;
    
                // Starts one sprite width left of zero, just outside the left edge.
                XOffset = -_Sprite.Width;
            }
            else
            {
                // Right to left
                XOffset = _RightStartX;
            }

            // Zero or negative speed starts at RightStartX and keeps the current rotation; in both
            // branches the sprite's X is synced to the object's.
            _Sprite.XOffset = XOffset;
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            if (IsDisposed()) { return; }

            XOffset += _XSpeed*(float)timeSinceLastUpdate.TotalSeconds;
            _Sprite.XOffset = XOffset;

            // Determine how far along the sprite is moved, then get the next YOffset based on that
            // Then add the minimum y so that the top is in the same place, and we are moving from top left to bottom right
            // or vice versa
            var percent = _Sprite.XOffset/_XLimit;
            // Works out to TargetOffset.Y × percent − MinimumYOffset; with MinimumYOffset 300,
            // TargetOffset.Y 200 and XLimit 1000, X 0 gives -300, X 500 gives -200 and X 1000
            // gives -100.
            _Sprite.YOffset = -(_MinimumYOffset - _TargetOffset.Y*percent);

            // Check if we need to dispose
            if (_XSpeed > 0 && _XOffset > _XLimit ||
                _XSpeed < 0 && _XOffset < 0-_Sprite.Width)
            {
                // Removed after passing XLimit when moving right, or once a full sprite width past
                // zero when moving left.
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
            Visible = true;
            _Sprite.Visible = true;
        }

        public IAmbient Clone()
        {
            return new Plane(this);
        }
    }
}
