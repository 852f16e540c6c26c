/*
 * Lock visual on a locked building: a lock sprite and its cost text sway with a sine rotation
 * every frame. Unlock restarts the chain animations and tweens the lock and the text by a
 * configured offset. The _Unlocking flag links Unlock, the tween completion and Update: while it
 * is set, swaying pauses and further Unlock calls are ignored. The constructor throws BadLayoutXML
 * if the lock sprite or the text printer is missing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Interfaces.Towns.Objects.Buildings;
using Kraken.Core;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.ErrorManagement.Exceptions;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Glide;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Numbers;
using OpenTK;

namespace TownCore.Objects.Buildings
{
    [ObjectTag("BuildingLock")]
    public sealed class BuildingLock : CustomObject, IBuildingLock
    {
        private readonly Sprite _Lock;
        private readonly TextPrinter _LockText;
        private readonly Tweener _Tweener;
        private readonly Vector2 _LockAnimationOffset;
        private readonly float _LockAnimationDuration;
        private readonly float _RotationAmplitude;
        private readonly float _RotationFrequency;

        private readonly List<AnimSprite> _Chains;

        /// <summary>
        /// Elapsed time fed to the sine. It starts at StartSineTime milliseconds, so the starting
        /// phase of the sway can be set per layout.
        /// </summary>
        private TimeSpan _SineTime;
        private bool _Unlocking;

        public BuildingLock(ParsedPackage package)
            : base(package, true, false)
        {
            _Tweener = new Tweener(true);
            _Chains = new List<AnimSprite>();

            // Takes the sprite whose name contains "Lock"; the name does not have to match
            // exactly.
            _Lock = Get<Sprite>(s => s.Name.Contains("Lock"));
            if (_Lock == null)
            {
                throw new BadLayoutXML("The BuildingLock needs to have a sprite named {GameID}Lock");
            }

            _LockText = GetAll<TextPrinter>().FirstOrDefault();
            if (_LockText == null)
            {
                throw new BadLayoutXML("The BuildingLock needs a TextPrinter defined to display the cost of the building!");
            }

            _SineTime = TimeSpan.FromMilliseconds(package.GetValue<int>("StartSineTime"));
            _LockAnimationOffset = package.GetValue<Vector2>("LockAnimationOffset");
            _LockAnimationDuration = package.GetValue<float>("LockAnimationDuration");

            _RotationAmplitude = package.GetValue<float>("RotationAmplitude");
            _RotationFrequency = package.GetValue<float>("RotationFrequency");

            // Every AnimSprite with "Chain" in its name is restarted together when Unlock runs.
            _Chains.AddRange(GetAll<AnimSprite>(s => s.Name.Contains("Chain")));
        }

        public void Unlock()
        {
            if (_Unlocking) return; // lazy flag to avoid double-animation

            _Unlocking = true;
            foreach (AnimSprite anim in _Chains)
            {
                anim.Restart();
            }

            // Only the lock tween clears the flag, and the text tween runs for the same duration.
            // Once cleared, Update resumes swaying and Unlock can run again, moving both by the
            // offset once more.
            _ = _Tweener.Tween(_Lock, new { Offset = _Lock.Offset + _LockAnimationOffset }, _LockAnimationDuration, 0.0f, true)
                    .OnComplete(() => _Unlocking = false);

            _ = _Tweener.Tween(_LockText, new { Offset = _LockText.Offset + _LockAnimationOffset }, _LockAnimationDuration, 0.0f, true);
        }

        public void SetCostText(long cost)
        {
            _LockText.Text = $"{cost}";
            // Runs after the text is set, so Width and Height match the new text. The pivot is the
            // text center moved by the vector from the text position to the lock's pivot. Example:
            // a 40x20 text at (100,100) and a lock at (90,80) with origin (20,10) give
            // (20,10)+(10,-10) = (30,0).
            _LockText.RotationOrigin = new Vector2(_LockText.Width / 2.0f, _LockText.Height / 2.0f)
                                       + (_Lock.Position + _Lock.RotationOrigin - _LockText.Position);
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            if (_Unlocking) return;

            // Time only advances while not unlocking, so the sway picks up where it paused.
            _SineTime += timeSinceLastUpdate;

            float sinePosition = Equations.CalculateSinePosition(_RotationAmplitude,
                                                                 _RotationFrequency,
                                                                 _SineTime);

            // Multiplying by ScaleX makes a lock mirrored with negative ScaleX swing the other
            // way; the text always uses the unscaled angle.
            _Lock.Rotation = sinePosition * _Lock.ScaleX; // Invert Scale for X flip
            _LockText.Rotation = sinePosition;
        }

        public override void Dispose()
        {
            base.Dispose();
            _Tweener.Cancel();
            _Tweener.Dispose();
        }
    }
}
