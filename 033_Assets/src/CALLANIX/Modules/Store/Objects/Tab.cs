/*
 * A store tab made of a button, an icon and a title, which forwards button presses and releases to
 * its listeners. The constructor finds the child parts and package values and subscribes to the
 * button's press and release events; OnButtonReleased also plays the tab's press sound. SetActive
 * recolours all three parts, white when active and the package's inactive colour otherwise, while
 * SetEnabled only switches button input. The scale properties store the requested scale and copy
 * both axes to every part through ApplyScale.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Common.Helper;
using Core.Interfaces.Core;
using Core.Interfaces.Core.Audio;
using Core.Interfaces.Core.Input;
using Core.Interfaces.Store.Objects;
using Core.Interfaces.UI.Components;
using Core.Interfaces.UI.Listeners;
using Kraken.Core;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Input;
using Kraken.Core.GameLogic;
using Kraken.Core.Interfaces;
using OpenTK;

namespace CALLANIX.Modules.Store.Objects
{
    [ObjectTag("Tab")]
    public sealed class Tab : CustomObject, ITab
    {
        private readonly List<IButtonListener> _Listeners;
        private readonly Button _Button;
        private readonly Sprite _Icon;
        private readonly TextPrinter _Title;
        private readonly Colour _InactiveColour;
        private readonly ISoundEffect _PressSound;

        private Vector2 _ScaleOrigin;
        /// <summary>
        /// Starts at one on both axes; the ScaleX and ScaleY setters keep the other axis as it is.
        /// </summary>
        private Vector2 _Scale;

        public float Scale
        {
            get { return _Scale.X; }
            set
            {
                _Scale = new Vector2(value, value);
                ApplyScale();
            }
        }

        public float ScaleX
        {
            get { return _Scale.X; }
            set
            {
                _Scale = new Vector2(value, _Scale.Y);
                ApplyScale();
            }
        }

        public float ScaleY
        {
            get { return _Scale.Y; }
            set
            {
                _Scale = new Vector2(_Scale.X, value);
                ApplyScale();
            }
        }

        public Vector2 ScaleOrigin
        {
            get { return _ScaleOrigin; }
            set
            {
                _ScaleOrigin = value;
                // Null entries in the button's sprite list are skipped; the title and icon get the
                // same origin.
                foreach (var sprite in _Button.AllButtonSprites.Where(s => s != null))
                {
                    sprite.ScaleOrigin = value;
                }

                _Title.ScaleOrigin = value;
                _Icon.ScaleOrigin = value;
            }
        }

        public Tab(ParsedPackage package) : base(package)
        {
            _Listeners = new List<IButtonListener>();
            _Scale = Vector2.One;

            _Button = Get<Button>();
            // The icon is the first sprite whose name contains "Icon"; the title is the first text
            // printer found.
            _Icon = Get<Sprite>(s => s.Name.Contains("Icon"));
            _Title = Get<TextPrinter>();
            _InactiveColour = GetValue<Colour>("InactiveColour");
            // The sound key is the tab name plus a suffix; a missing sound is allowed, as the null
            // check in OnButtonReleased shows.
            _PressSound = Get<ISoundEffect>($"{Name}-PressSound");
            _Button.OnPress += OnButtonPressed;
            _Button.OnRelease += OnButtonReleased;
        }

        private void OnButtonPressed(ClickableObject btn)
        {
            // Backwards iteration lets a listener deregister itself during the callback.
            for (var i = _Listeners.Count - 1; i >= 0; i--)
                _Listeners[i].OnButtonPress(this);
        }

        private void OnButtonReleased(ClickableObject btn)
        {
            // The sound plays on release, before listeners are told, not on press.
            _PressSound?.Play();
            for (var i = _Listeners.Count - 1; i >= 0; i--)
                _Listeners[i].OnButtonRelease(this);
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }

        public void SetActive(bool toActive)
        {
            // The same colour goes to button, title and icon, so the three always match.
            _Button.Colour = toActive ? Colour.White : _InactiveColour;
            _Title.Colour = toActive ? Colour.White : _InactiveColour;
            _Icon.Colour = toActive ? Colour.White : _InactiveColour;
        }

        public void SetEnabled(bool toEnable)
        {
            // Only input changes; colours stay as SetActive left them.
            _Button.InputEnabled = toEnable;
        }

        public void ConfigChanged(Dictionary<string, object> data)
        {
        }

        public void RegisterListener(IButtonListener listener)
        {
            if (!_Listeners.Contains(listener))
                _Listeners.Add(listener);
        }

        public void DeregisterListener(IButtonListener listener)
        {
            if (_Listeners.Contains(listener))
                _Listeners.Remove(listener);
        }

        private void ApplyScale()
        {
            // Each part gets both axes, so after Scale = 2 the title, icon and button all scale to
            // 2 by 2.
            _Title.ScaleX = _Scale.X;
            _Title.ScaleY = _Scale.Y;

            _Icon.ScaleX = _Scale.X;
            _Icon.ScaleY = _Scale.Y;

            _Button.ScaleX = _Scale.X;
            _Button.ScaleY = _Scale.Y;
        }

        public void SetWorldScaleOrigin(Vector2 worldOrigin)
        {
            // After this call the ScaleOrigin getter returns the world origin, because local and
            // world origins share one field.
            _ScaleOrigin = worldOrigin;
            _Title.SetWorldScaleOrigin(worldOrigin);
            _Button.SetWorldScaleOrigin(worldOrigin);
            _Icon.SetWorldScaleOrigin(worldOrigin);
        }
    }
}
