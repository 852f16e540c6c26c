/*
 * Plays a fade-to-black transition on a single sprite. The sprite fades in over half the
 * configured time, listeners are told the screen is covered, and then it fades out over the other
 * half before listeners are told the transition is complete. Skip hides the sprite at once and
 * raises both notifications, while Reset hides it and notifies no one.
 */
namespace HF11.Stage1.Objects
{
    using Core.Interfaces.Core;
    using Core.Interfaces.Transitions;
    using Kraken.Core.Assets.PackageData;
    using Kraken.Core.GameLogic;
    using Kraken.Core.Graphics.Glide;
    using Kraken.Core.Graphics.Sprites;
    using System;
    using System.Collections.Generic;

    [ObjectTag("HF11Transition")]
    public sealed class HF11Transition : CustomObject, ITransition
    {
        private readonly Sprite _BlackSprite;
        /// <summary>
        /// Read from the package value TotalDurationInSeconds, and each fade uses half of it, so
        /// 2.0 gives 1 s to cover and 1 s to uncover.
        /// </summary>
        private readonly float _TransitionDurationInSeconds;

        private readonly Tweener _Tweener = new Tweener(true);
        private readonly List<ITransitionListener> _Listeners = new List<ITransitionListener>();

        public HF11Transition(ParsedPackage package)
            : base(package, true)
        {
            this._BlackSprite = this.Get<Sprite>(this.Name + "-Sprite");

            this._TransitionDurationInSeconds = this.GetValue<float>("TotalDurationInSeconds");
        }

        public void Start()
        {
            // Alpha is forced to 0 first, so the fade-in always starts from fully transparent.
            this._BlackSprite.Alpha = 0.0f;
            this._BlackSprite.Visible = true;
            this._Tweener
                .Tween(this._BlackSprite, new { Alpha = 1 }, this._TransitionDurationInSeconds / 2f)
                .OnComplete(() =>
                {
                    // Listeners hear about the cover before the uncovering tween starts, so they
                    // can swap content while the sprite is fully opaque.
                    this.OnCover();

                    this._Tweener.Tween(this._BlackSprite, new { Alpha = 0 }, this._TransitionDurationInSeconds / 2f)
                        .OnComplete(this.OnComplete);
                });
        }

        public void Skip()
        {
            // Pending tweens on the sprite are cancelled before both notifications are raised
            // directly, in the same covered-then-complete order as a full run.
            this._Tweener.TargetCancel(this._BlackSprite);
            this._BlackSprite.Alpha = 0.0f;
            this._BlackSprite.Visible = false;

            this.OnCover();
            this.OnComplete();
        }

        private void OnCover()
        {
            foreach (ITransitionListener listener in this._Listeners)
            {
                listener.OnScreenCovered(this);
            }
        }

        private void OnComplete()
        {
            foreach (ITransitionListener listener in this._Listeners)
            {
                listener.OnTransitionComplete(this);
            }
        }

        public void RegisterListener(ITransitionListener listener)
        {
            // A listener that is already registered is ignored, so each one is notified at most
            // once per event, in registration order.
            if (!this._Listeners.Contains(listener))
            {
                this._Listeners.Add(listener);
            }
        }

        public void DeregisterListener(ITransitionListener listener)
        {
            if (this._Listeners.Contains(listener))
            {
                this._Listeners.Remove(listener);
            }
        }

        public override void Dispose()
        {
            base.Dispose();

            this._Listeners.Clear();

            this._Tweener.TargetCancel(this._BlackSprite);
            this._Tweener.Dispose();
            this._BlackSprite.Dispose();
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }

        public void Reset()
        {
            // Unlike Skip, this only hides the sprite and raises no notifications.
            this._Tweener.TargetCancel(this._BlackSprite);
            this._BlackSprite.Alpha = 0.0f;
            this._BlackSprite.Visible = false;
        }
    }
}
