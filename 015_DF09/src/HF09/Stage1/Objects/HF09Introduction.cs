/*
 * Plays the first-stage helicopter intro. Start slides an anchor from a start offset to an end
 * offset while a rotor sound plays; then a black sprite fades in, the intro's other sprites are
 * hidden, registered listeners are told the screen is covered, the black sprite fades out again
 * and listeners are told the intro is complete. All timings and offsets come from the package
 * values read in the constructor. The tweens chain through OnComplete callbacks, so each step
 * begins only after the previous one finishes. Reset makes every contained game object visible
 * again so the intro can replay.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Interfaces.Core;
using Core.Interfaces.Core.Audio;
using HF09.Stage1.Interfaces;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Glide;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Layout;
using OpenTK;

namespace HF09.Stage1.Objects
{
    [ObjectTag("HF09Introduction")]
    public sealed class HF09Introduction : CustomObject, IHF09Intro
    {
        private readonly Anchor _Anchor;
        private readonly Vector2 _Start;
        private readonly Vector2 _End;
        /// <summary>
        /// Length of the slide from _Start to _End, passed straight to the tween.
        /// </summary>
        private readonly float _Duration;
        private Sprite _BlackBackground;
        /// <summary>
        /// Total fade time, split evenly between fading in and fading out; for example 1.0 gives
        /// 0.5 for each half.
        /// </summary>
        private float _TransitionDuration;

        private readonly Tweener _Tweener = new Tweener(true);
        /// <summary>
        /// Listeners told when the screen is covered and when the intro completes; RegisterListener
        /// skips duplicates.
        /// </summary>
        private readonly List<IHF09IntroListener> _Listeners = new List<IHF09IntroListener>();

        public HF09Introduction(ParsedPackage package) : base(package)
        {
            _Anchor = Get<Anchor>($"{Name}_Anchor");
            _Start = GetValue<Vector2>("Start");
            _End = GetValue<Vector2>("End");
            _Duration = GetValue<float>("Duration");
            _BlackBackground = Get<Sprite>($"{Name}_Transition");
            _TransitionDuration = GetValue<float>("TransitionDuration");
        }

        public override void Dispose()
        {
            base.Dispose();

            _Tweener.Dispose();
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        { }

        public void Start()
        {
            Get<ISoundEffect>($"{Name}RotorSfx")?.Play();

            // The anchor is snapped to the start offset first, so a replay always begins from the
            // same position.
            _Anchor.Offset = _Start;
            _Tweener
                .Tween(_Anchor, new { Offset = _End }, _Duration)
                .OnComplete(Transition);
        }

        private void Transition()
        {
            _BlackBackground.Visible = true;
            _BlackBackground.Alpha = 0f;
            _Tweener
                .Tween(_BlackBackground, new { Alpha = 1 }, _TransitionDuration / 2)
                .OnComplete(
                    () =>
                    {
                        Get<ISoundEffect>($"{Name}RotorSfx")?.Stop();

                        // Everything except the black overlay is hidden while the overlay is fully
                        // opaque, so the change is never seen.
                        foreach (Sprite sprite in GetAll<Sprite>().Except(new[] { _BlackBackground }))
                            sprite.Visible = false;

                        // Iterate backwards so listeners may deregister during the callback
                        for (int i = _Listeners.Count - 1; i >= 0; i--)
                            _Listeners[i].OnCovered(this);

                        _Tweener
                            .Tween(_BlackBackground, new { Alpha = 0 }, _TransitionDuration / 2)
                            .OnComplete(
                                () =>
                                {
                                    // Iterate backwards so listeners may deregister during the callback
                                    for (int i = _Listeners.Count - 1; i >= 0; i--)
                                        _Listeners[i].OnComplete(this);

                                    // The overlay is hidden only after its fade-out, once it has
                                    // reached zero alpha.
                                    _BlackBackground.Visible = false;
                                }
                            );
                    }
                );
        }

        #region Implementation of INotifier<IHF09IntroListener>
        public void RegisterListener(IHF09IntroListener listener)
        {
            if (_Listeners.Contains(listener)) return;
            _Listeners.Add(listener);
        }

        public void DeregisterListener(IHF09IntroListener listener)
        {
            if (!_Listeners.Contains(listener)) return;
            _Listeners.Remove(listener);
        }
        #endregion Implementation of INotifier<IHF09IntroListener>
        
        #region Implementation of IResettable

        public void Reset()
        {
            foreach (GameObject obj in GetAll<GameObject>())
                obj.Visible = true;
        }
        #endregion Implementation of IResettable
    }
}
