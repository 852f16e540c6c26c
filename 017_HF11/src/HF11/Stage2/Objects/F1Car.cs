/*
 * Drives the stage 2 car. Its settings are read from the package when it is built. Exit plays the
 * escape animation, hides the car and tells registered listeners it has left. Listeners are kept
 * in a list without duplicates.
 */
namespace HF11.Stage2.Objects
{
    using System;
    using Kraken.Core.GameLogic;
    using Kraken.Core.Graphics.Glide;
    using Kraken.Core.Graphics.Sprites;
    using OpenTK;
    using System.Collections.Generic;
    using Core.Common.Helper;
    using HF11.Stage2.Interfaces;

    [ObjectTag("HF11F1Car")]
    public class F1Car : CustomObject, IF1Car
    {
        private readonly List<IF1CarListener> _Listeners = new List<IF1CarListener>();

        private AnimSprite _Car;
        /// <summary>
        /// The escape settings come from the package values EscapeOrigin, EscapeTime and
        /// EscapeEase.
        /// </summary>
        private Vector2 _EscapeOrigin;
        private float _EscapeTime;
        private Func<float, float> _EscapeEase;

        private Tweener _Tweener = new Tweener(true);

        public F1Car(Kraken.Core.Assets.PackageData.ParsedPackage package)
            : base(package, true, false)
        {
            // The sprite is looked up by this object's name followed by "-Car".
            this._Car = this.Get<AnimSprite>(this.Name + "-Car");

            this._EscapeOrigin = this.GetValue<Vector2>("EscapeOrigin");
            this._EscapeTime = this.GetValue<float>("EscapeTime");
            this._EscapeEase = this.GetValue<Func<float, float>>("EscapeEase");
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }

        public void Exit()
        {
            // The scale origin is set before the tween so the animation is anchored at the escape
            // origin.
            this._Car.SetWorldScaleOrigin(this._EscapeOrigin);
            // Tweens the sprite's frame indices to column 0, row 0 over EscapeTime seconds, using
            // the easing from the package.
            this._Tweener.Tween(this._Car, new { ColumnIndex = 0, RowIndex = 0 },
                    this._EscapeTime)
                .Ease(this._EscapeEase)
                .OnComplete(() =>
                    {
                        this.Visible = false;

                        // Walking the list backwards lets a listener deregister itself inside
                        // OnExitted without shifting the entries still to be called.
                        for (var i = this._Listeners.Count - 1; i >= 0; i--)
                        {
                            this._Listeners[i].OnExitted(this);
                        }

                    });
        }

        public void RegisterListener(IF1CarListener listener)
        {
            // Duplicate registrations are ignored, so each listener is told once per exit.
            if (this._Listeners.Contains(listener))
            {
                return;
            }

            this._Listeners.Add(listener);
        }

        public void DeregisterListener(IF1CarListener listener)
        {
            if (!this._Listeners.Contains(listener))
            {
                return;
            }

            this._Listeners.Remove(listener);
        }
    }
}
