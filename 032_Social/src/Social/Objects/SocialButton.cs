/*
 * Wraps a Button component on the same object and a layout Container named by the package value
 * ContainerName, and keeps the two in step. Size setters write the container and every non-null
 * button sprite. Scale setters cache the value and pass it to the button. Press and release events
 * from the button are relayed to registered listeners, with this object as the sender.
 */
using Core.Common.Helper;
using Core.Interfaces.Core;
using Core.Interfaces.Core.Input;
using Core.Interfaces.Core.Listeners;
using Core.Interfaces.UI.Components;
using Core.Interfaces.UI.Listeners;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Input;
using Kraken.Core.Interfaces;
using Kraken.Core.Layout;
using OpenTK;
using Social.Interfaces.Objects;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Social.Objects
{
    [ObjectTag("SocialButton")]
    public sealed class SocialButton : CustomObject, ISocialButton
    {
        /// <summary>
        /// Setting applies one value to both axes, but reading returns only the X factor, so after
        /// ScaleY is set on its own this getter no longer shows Y.
        /// </summary>
        public float Scale
        {
            get { return _Scale.X; }
            set
            {
                _Scale = new Vector2(value, value);
                _Button.Scale = value;
            }
        }

        public float ScaleX
        {
            get { return _Scale.X; }
            set
            {
                _Scale = new Vector2(value, _Scale.Y);
                _Button.ScaleX = value;
            }
        }

        public float ScaleY
        {
            get { return _Scale.Y; }
            set
            {
                _Scale = new Vector2(_Scale.X, value);
                _Button.ScaleY = value;
            }
        }

        /// <summary>
        /// Width is read back from the container, not from the sprites. The setter keeps the
        /// container and the button sprites the same size and skips null entries in
        /// AllButtonSprites.
        /// </summary>
        public override float Width
        {
            get { return _Container.Width; }
            set
            {
                _Container.Width = value;

                //Set all button sprite widths to match
                foreach (var sprite in _Button.AllButtonSprites.Where(s => s != null))
                    sprite.Width = value;
            }
        }

        public override float Height
        {
            get { return _Container.Height; }
            set
            {
                _Container.Height = value;

                //Set all button sprite heights to match
                foreach (var sprite in _Button.AllButtonSprites.Where(s => s != null))
                    sprite.Height = value;
            }
        }

        /// <summary>
        /// Applies the origin directly to each non-null sprite, whereas SetWorldScaleOrigin hands
        /// the origin to the button itself.
        /// </summary>
        public Vector2 ScaleOrigin
        {
            get { return _ScaleOrigin; }
            set
            {
                _ScaleOrigin = value;

                foreach (var sprite in _Button.AllButtonSprites.Where((s) => s != null))
                    sprite.ScaleOrigin = value;
            }
        }


        /// <summary>   The listeners. </summary>
        private readonly List<IButtonListener> _Listeners = new List<IButtonListener>();

        private readonly Button _Button;
        private readonly Container _Container;

        private Vector2 _ScaleOrigin;

        private Vector2 _Scale = Vector2.One;

        public SocialButton(ParsedPackage package) : base(package, true, true)
        {
            _Button = Get<Button>();
            _Button.OnPress += OnButtonPressed;
            _Button.OnRelease += OnButtonReleased;

            _Container = Container.GetContainerByName(GetValue<string>("ContainerName"));
        }

        /// <summary>
        /// The clicked object passed in is ignored. Listeners receive this SocialButton, so they
        /// can compare it with the ISocialButton references they hold.
        /// </summary>
        private void OnButtonPressed(ClickableObject btn)
        {
            if (_Listeners.Count == 0)
                return;

            // Walking from last to first lets a listener deregister itself during its callback
            // without the loop skipping the next listener.
            for (int i = _Listeners.Count - 1; i >= 0; i--)
                _Listeners[i].OnButtonPress(this);
        }


        private void OnButtonReleased(ClickableObject btn)
        {
            if (_Listeners.Count == 0)
                return;

            // Uses the same reverse order as press, so release callbacks may also remove
            // themselves.
            for (int i = _Listeners.Count - 1; i >= 0; i--)
                _Listeners[i].OnButtonRelease(this);
        }



        public override void Update(TimeSpan timeSinceLastUpdate) { }

        /// <summary>
        /// Only input on the button is toggled; size, scale and listeners are left as they are.
        /// </summary>
        public void SetEnabled(bool toEnable)
        {
            _Button.InputEnabled = toEnable;
        }

        public void ConfigChanged(Dictionary<string, object> data) { }

        /// <summary>
        /// A duplicate registration is ignored, so each listener gets at most one call per event.
        /// </summary>
        public void RegisterListener(IButtonListener listener)
        {
            if (!_Listeners.Contains(listener))
                _Listeners.Add(listener);
        }

        /// <summary>
        /// Removing a listener that was never registered does nothing.
        /// </summary>
        public void DeregisterListener(IButtonListener listener)
        {
            if (_Listeners.Contains(listener))
                _Listeners.Remove(listener);
        }

        /// <summary>
        /// Stores the origin in the same field as ScaleOrigin, so that getter returns it
        /// afterwards, but passes it to the button rather than to the individual sprites.
        /// </summary>
        public void SetWorldScaleOrigin(Vector2 worldOrigin)
        {
            _ScaleOrigin = worldOrigin;
            _Button.SetWorldScaleOrigin(worldOrigin);
        }
    }
}
