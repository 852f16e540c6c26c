/*
 * A shutter that slides its anchor by MoveBy over MoveSpeed when Open is called. It plays a move
 * sound during the slide and a stop sound at the end, then notifies registered listeners in
 * reverse order.
 */
using System;
using System.Collections.Generic;
using Core.Interfaces.Core;
using Core.Interfaces.Core.Audio;
using HF11.Stage1.Interfaces;
using Kraken.Core;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Glide;
using Kraken.Core.Layout;
using OpenTK;

namespace HF11.Stage1.Objects
{
    [ObjectTag(nameof(HF11Shutter))]
    public sealed class HF11Shutter : CustomObject, IF1Shutter
    {
        private readonly ISoundEffect _MoveSfx;
        private readonly ISoundEffect _StopSfx;

        private readonly Anchor _MainAnchor;

        private readonly Tweener _Tweener = new Tweener(true);

        private readonly List<IF1ShutterListener> _Listeners = new List<IF1ShutterListener>();

        private readonly float _MoveTime;
        private readonly Vector2 _MoveBy;

        public HF11Shutter(ParsedPackage package) : base(package, true, false)
        {
            _MainAnchor = Anchor.GetAnchorByName($"{Name}-Anchor", true);
            _MoveTime = GetValue<float>("MoveSpeed");
            _MoveBy = GetValue<Vector2>("MoveBy");

            // Sounds are matched by name prefix: if several match one prefix the last one
            // enumerated wins, and if none match the field stays null.
            foreach (var sfx in GetAll<ISoundEffect>())
            {
                if (sfx.Name.StartsWith($"{Name}-MoveSound"))
                {
                    _MoveSfx = sfx;
                }
                else if(sfx.Name.StartsWith($"{Name}-StopSound"))
                {
                    _StopSfx = sfx;
                }
            }
        }

        public void Open()
        {
            // The target is relative to the current offset, so each call moves the shutter a
            // further MoveBy.
            var to = _MainAnchor.Offset + _MoveBy;
            _Tweener.Tween(_MainAnchor, new {Offset = to}, _MoveTime)
                .OnComplete(() =>
                {
                    _StopSfx.Play();
                    _MoveSfx.Stop();
                    // Reverse iteration lets a listener deregister inside OnCompleted without
                    // skipping others.
                    for (int i = _Listeners.Count - 1; i >= 0 ; i--)
                    {
                        _Listeners[i].OnCompleted(this);
                    }
                });
            // Started after the tween is set up, and stopped in the completion callback above.
            _MoveSfx.Play();
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }

        public void RegisterListener(IF1ShutterListener listener)
        {
            // Duplicate registrations are ignored.
            if (_Listeners.Contains(listener))
            {
                return;
            }

            _Listeners.Add(listener);
        }

        public void DeregisterListener(IF1ShutterListener listener)
        {
            if (!_Listeners.Contains(listener))
            {
                return;
            }

            _Listeners.Remove(listener);
        }
    }
}
