/*
 * Plays an intro animation with a door sound when Start is called, and when the animation ends it
 * runs a transition. During the transition the background zooms, and a full-screen blackout fades
 * in and then out. Registered transition listeners are told once the screen is covered and again
 * when the transition completes. Skip drops the animation and sends both notifications immediately
 * in the same order. The listener list never holds duplicates.
 */
using System;
using System.Collections.Generic;
using Core.Common.Helper;
using Core.Interfaces.Core.Audio;
using Core.Interfaces.Transitions;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Layout;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Glide;
using OpenTK;

namespace HF07.Stage1.Objects
{
	[ObjectTag("HF07IntroAnimation")]
	public class HF07IntroAnimation : CustomObject, ITransition
	{
		private readonly Sprite _Background;
		private readonly Sprite _Blackout;
		private AnimSprite _Animation;
        private ISoundEffect _DoorsOpenedSoundEffect;
		private readonly Tweener _Tweener = new Tweener(true);

        private readonly List<ITransitionListener> _Listeners = new List<ITransitionListener>();

		public HF07IntroAnimation(ParsedPackage package) : base(package, true, false)
		{
            _Background = Get<Sprite>(Name + "Background");
            _Blackout = Get<Sprite>(Name + "Blackout");
            _Animation = Get<AnimSprite>(Name + "Animation");
            _DoorsOpenedSoundEffect = Get<ISoundEffect>(Name + "DoorsOpenedSound");
		}

		public override void Update(TimeSpan timeSinceLastUpdate)
		{
		}

		public void Start()
		{
		    // Re-fetches the animation sprite by the class name before resetting it to frame 0 and
		    // hooking its end action.
		    _Animation = Get<AnimSprite>(nameof(HF07IntroAnimation));
            _Animation.CurrentFrame = 0;
			_Animation.AddEndAction(s => FadeToOffice(), true);
			_Animation.Playing = true;
			_Animation.Visible = true;
            _DoorsOpenedSoundEffect.Play();
		}

        private void FadeToOffice()
        {
	        var container = Container.GetContainerByName("ScreenContainer");
            // Puts the scale origin at the screen container's centre so the 1.5x zoom grows
            // outward from the middle.
            _Background.SetWorldScaleOrigin(container.CenterAnchor.GetAbsolutePosition());
            _Tweener.Tween(_Background, new { ScaleX = 1.5f, ScaleY = 1.5f }, 0.5f);
            // The blackout is resized to the whole container and starts fully transparent, so
            // fading it in covers the screen.
            _Blackout.Size = new Vector2(container.Width, container.Height);
            _Blackout.Alpha = 0;
            _Blackout.Visible = true;
            // The fade-in starts 0.3s after the zoom begins and reaches full cover at 0.7s, after
            // the 0.5s zoom has finished.
            _Tweener.Tween(_Blackout, new { Alpha = 1f }, 0.4f, 0.3f).OnComplete(() =>
            {
                // The background is hidden while the blackout is opaque, so listeners receive
                // OnScreenCovered with nothing of the intro left underneath.
                _Background.Visible = false;
                // Listeners are walked from the end, so one that deregisters itself during the
                // callback does not make the loop skip another.
                for (var i = _Listeners.Count - 1; i >= 0; i--)
                {
                    _Listeners[i].OnScreenCovered(this);
                }
                _Tweener.Tween(_Blackout, new { Alpha = 0f }, 0.5f).OnComplete(() =>
                {
                    _Blackout.Visible = false;
                    for (var i = _Listeners.Count - 1; i >= 0; i--)
                    {
                        _Listeners[i].OnTransitionComplete(this);
                    }
                });
            });
        }

        /// <summary>
        /// Cancels any running zoom or fade and sends the covered and complete notifications back
        /// to back, leaving both sprites hidden.
        /// </summary>
        public void Skip()
        {
            _Tweener.Cancel();
            _Background.Visible = false;
            for (var i = _Listeners.Count - 1; i >= 0; i--)
            {
                _Listeners[i].OnScreenCovered(this);
            }
            _Blackout.Visible = false;
            for (var i = _Listeners.Count - 1; i >= 0; i--)
            {
                _Listeners[i].OnTransitionComplete(this);
            }
        }

        /// <summary>
        /// A listener already in the list is ignored, so it is notified only once per event.
        /// </summary>
        public void RegisterListener(ITransitionListener listener)
        {
            if (_Listeners.Contains(listener))
            {
                return;
            }

            _Listeners.Add(listener);
        }

        public void DeregisterListener(ITransitionListener listener)
        {
            if (!_Listeners.Contains(listener))
            {
                return;
            }

            _Listeners.Remove(listener);
        }
    }
}
