/*
 * Plays an explosion animation and sound as a screen transition. When the animation reaches frame
 * 7 it shows a cover sprite, tells listeners the screen is covered, then fades the cover's alpha
 * to 0 after a delay and tells them the transition is complete. Skip jumps straight to that end
 * state, and the _Covered and _Completed flags keep it from repeating notifications already sent.
 * Reset and Dispose both restore or release the sprites and tweener. Update is empty, so the
 * animation's frame action and the tween drive all timing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Interfaces.Core;
using Core.Interfaces.Core.Audio;
using Core.Interfaces.Transitions;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Glide;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Interfaces;
using Kraken.Core.Layout;

namespace HF08.Stage1.Objects
{
    [ObjectTag("HF08Explosion")]
    public sealed class HF08ExplosionTransition : CustomObject, ITransition, IResettable
    {
        private readonly AnimSprite _ExplosionAnim;
        private readonly Sprite _ScreenCover;
        private readonly float _FadeOutDuration;
        private readonly float _FadeOutDelay;
        private readonly ISoundEffect _ExplosionSfx;

        private readonly List<ITransitionListener> _Listeners = new List<ITransitionListener>();
        private readonly Tweener _Tweener = new Tweener(true);
        /// <summary>
        /// Set once listeners have been told the screen is covered; cleared by Start.
        /// </summary>
        private bool _Covered;
        /// <summary>
        /// Set once listeners have been told the transition finished; cleared by Start.
        /// </summary>
        private bool _Completed;

        public HF08ExplosionTransition(ParsedPackage package) : base(package)
        {
            _ExplosionAnim = Get<AnimSprite>($"{Name}-Anim");
            _ScreenCover = Get<Sprite>($"{Name}-Cover");

            _FadeOutDuration = GetValue<float>("FadeOutDuration");
            _FadeOutDelay = GetValue<float>("FadeOutDelay");

            _ExplosionSfx = Get<ISoundEffect>("HF08ExplosionSfx");
        }

        public void Start()
        {
            _Covered = false;
            _Completed = false;
            // Hooks the fade to frame 7 of the animation rather than to a timer, so the cover
            // appears in step with the explosion.
            _ExplosionAnim.AddFrameAction(7, e => FadeOut(), true);

            _ExplosionAnim.Visible = true;
            _ExplosionAnim.Playing = true;
            _ExplosionSfx.Play();
        }

        private void FadeOut()
        {
            // Returns early if Skip or an earlier call already covered the screen, so
            // OnScreenCovered is not sent twice.
            if (_Covered)
                return;
            _Covered = true;
            _ScreenCover.Visible = true;
            // Loops over a copy of the list, so a listener can deregister inside its callback
            // without changing the list being enumerated.
            foreach (ITransitionListener listener in _Listeners.ToList())
            {
                listener.OnScreenCovered(this);
            }

            // Fades the cover from its current alpha to 0 over _FadeOutDuration, starting after
            // _FadeOutDelay.
            _ = _Tweener.Tween(_ScreenCover, new {Alpha = 0}, _FadeOutDuration, _FadeOutDelay).OnComplete(() =>
            {
                _Completed = true;
                foreach (ITransitionListener listener in _Listeners.ToList())
                {
                    listener.OnTransitionComplete(this);
                }
            });
        }

        public void Skip()
        {
            // Stops the running fade before the sprites are reset.
            _Tweener.Cancel();
            _ExplosionAnim.Playing = false;
            _ExplosionAnim.Visible = false;
            _ExplosionAnim.CurrentFrame = 0;
            // Restores full alpha so the next Start begins with an opaque cover, but hides it
            // until FadeOut shows it again.
            _ScreenCover.Alpha = 1;
            _ScreenCover.Visible = false;

            // Notifies only the steps not yet reached: a skip before frame 7 sends both events,
            // and a skip during the fade sends only completion.
            if (!_Covered)
            {
                _Covered = true;
                foreach (ITransitionListener listener in _Listeners.ToList())
                {
                    listener.OnScreenCovered(this);
                }
            }

            if (!_Completed)
            {
                _Completed = true;
                foreach (ITransitionListener listener in _Listeners.ToList())
                {
                    listener.OnTransitionComplete(this);
                }
            }
        }

        public void RegisterListener(ITransitionListener listener)
        {
            // Duplicate registrations are ignored, so each listener is called once per event.
            if (!_Listeners.Contains(listener))
                _Listeners.Add(listener);
        }

        public void DeregisterListener(ITransitionListener listener)
        {
            if (_Listeners.Contains(listener))
                _Listeners.Remove(listener);
        }

        public void Reset()
        {
            // Unlike Skip, this sends no events and does not touch the flags, which Start resets
            // itself.
            _Listeners.Clear();
            _Tweener.Cancel();
            _ExplosionAnim.Playing = false;
            _ExplosionAnim.Visible = false;
            _ExplosionAnim.CurrentFrame = 0;
            _ScreenCover.Alpha = 1;
            _ScreenCover.Visible = false;
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }

        public override void Dispose()
        {
            base.Dispose();
            _Tweener.Cancel();
            _Tweener.Dispose();
            _ExplosionAnim.Dispose();
            _ScreenCover.Dispose();
            _Listeners.Clear();
        }
    }
}
