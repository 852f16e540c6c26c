/*
 * Fades a black sprite in over half the configured duration, tells listeners the screen is
 * covered, then fades it back out over the other half and tells them the transition is complete.
 * The second fade is queued only from the first fade's completion callback, so the covered
 * notification always comes between the two fades. Skip cuts this short and sends both
 * notifications at once, in the same order. Reset only cancels and hides the sprite, with no
 * notifications. Listeners sit in a list that holds each one at most once.
 */
using Core.Interfaces.Core;
using Core.Interfaces.Transitions;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.Graphics.Glide;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Interfaces;
using Kraken.Core.Layout;
using OpenTK;
using System;
using System.Collections.Generic;
using Kraken.Core.GameLogic;

namespace HF08.Stage1.Objects
{
    [ObjectTag("HF08BlackTransition")]
    public class HF08BlackTransition : CustomObject, ITransition
    {
        private readonly Tweener _Tweener = new Tweener(true);
        private readonly Sprite _BlackSprite;
        private readonly float _TransitionDurationInSeconds;
        private readonly List<ITransitionListener> _Listeners = new List<ITransitionListener>();

        public HF08BlackTransition(ParsedPackage package) : base(package)
        {
            // The sprite is found by this object's Name plus a "-Sprite" suffix, so the package
            // must contain a sprite named that way.
            _BlackSprite = Get<Sprite>($"{Name}-Sprite");
            // Covers both halves: a value of 2 gives a 1 second fade in and a 1 second fade out.
            _TransitionDurationInSeconds = GetValue<float>("TotalDurationInSeconds");
        }

        public void Start()
        {
            // Alpha is set to 0 before the sprite is shown, so the fade in starts from fully
            // clear.
            _BlackSprite.Alpha = 0;
            _BlackSprite.Visible = true;
            _ = _Tweener.Tween(_BlackSprite, new {Alpha = 1}, _TransitionDurationInSeconds / 2f).OnComplete(() =>
            {
                OnCover();
                _ = _Tweener.Tween(_BlackSprite, new {Alpha = 0}, _TransitionDurationInSeconds / 2f).OnComplete(OnComplete);
            });
        }

        public void Skip()
        {
            // Any fade still running on the sprite is cancelled first; then both notifications are
            // sent directly, covered before complete, as Start would send them.
            _Tweener.TargetCancel(_BlackSprite);
            _BlackSprite.Alpha = 0;
            _BlackSprite.Visible = false;
            OnCover();
            OnComplete();
        }

        private void OnCover()
        {
            foreach (ITransitionListener listener in _Listeners)
            {
                listener.OnScreenCovered(this);
            }
        }

        private void OnComplete()
        {
            foreach (ITransitionListener listener in _Listeners)
            {
                listener.OnTransitionComplete(this);
            }
        }

        public void RegisterListener(ITransitionListener listener)
        {
            // The Contains check stops a second registration, so each listener gets one call per
            // event.
            if (!_Listeners.Contains(listener))
                _Listeners.Add(listener);
        }

        public void DeregisterListener(ITransitionListener listener)
        {
            if (_Listeners.Contains(listener))
                _Listeners.Remove(listener);
        }

        public override void Dispose()
        {
            base.Dispose();
            _Listeners.Clear();
            // Tweens on the sprite are cancelled before the tweener and sprite are disposed.
            _Tweener.TargetCancel(_BlackSprite);
            _Tweener.Dispose();
            _BlackSprite.Dispose();
        }
        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            
        }

        public void Reset()
        {
            // Unlike Skip, this returns to the hidden state without calling any listener.
            _Tweener.TargetCancel(_BlackSprite);
            _BlackSprite.Alpha = 0;
            _BlackSprite.Visible = false;
        }
    }
}
