/*
 * Plays a staged dynamite explosion over the scene and tells registered listeners when the screen
 * is covered and when the effect has finished. The constructor finds the child sprites by adding
 * suffixes to the object's Name. Start chains frame callbacks: frame 8 of the dynamite animation
 * starts the transition, and frame 8 of the transition pauses it and hands off to ClearSmoke,
 * which fades a full-screen smoke sprite. Reset puts every sprite back to its first frame and
 * pre-explosion visibility so Start can run again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using HF03.Stage1.Interfaces;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Glide;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Interfaces;

namespace HF03.Stage1.Objects
{
    [ObjectTag("HF03Explosion")]
    public sealed class HF03Explosion : Kraken.Core.GameLogic.CustomObject, IExplosion
    {
        private readonly AnimSprite _ExplosionTransition;

        private readonly Sprite _Dynamite;
        private readonly AnimSprite _DynamiteExplosion;
        private readonly AnimSprite _ExplosionDebris;
        private readonly Sprite _SmokeFullScreen;

        /// <summary>
        /// Drives the smoke fade in ClearSmoke and is disposed together with this object.
        /// </summary>
        private readonly Tweener _Tweener = new Tweener(true);

        public List<IExplosionListener> Listeners { get; } = new List<IExplosionListener>();

        public HF03Explosion(ParsedPackage package) : base(package)
        {
            // Each child is looked up by this object's Name plus a fixed suffix, so the package
            // must contain sprites with exactly these names.
            _Dynamite = Get<Sprite>(Name + "Dynamite");

            _ExplosionTransition = Get<AnimSprite>(Name + "Transition");

            _SmokeFullScreen = Get<Sprite>(Name + "FullScreenCover");

            _DynamiteExplosion = Get<AnimSprite>(Name + "DynamiteExplosion");
            _ExplosionDebris = Get<AnimSprite>(Name + "DoorDebris");
        }

        public void Start()
        {
            _DynamiteExplosion.Playing = true;
            _DynamiteExplosion.Visible = true;
            // When the dynamite explosion animation ends, the static dynamite sprite is hidden.
            _DynamiteExplosion.AddEndAction(
                (s) =>
                {
                    _Dynamite.Visible = false;
                }, 
                true);
            _ExplosionDebris.Playing = true;
            _ExplosionDebris.Visible = true;
            // The transition is chained off frame 8 of the dynamite explosion, so it starts
            // partway through the blast rather than after it.
            _DynamiteExplosion.AddFrameAction(8, (d) =>
            {
                // This frame action is registered before the transition is set visible and
                // playing, so it is in place when the transition reaches frame 8.
                _ExplosionTransition.AddFrameAction(8, (e) =>
                {
                    // Listeners are copied first so that a listener can register or deregister
                    // from inside its callback without changing the list being looped over.
                    foreach (var listener in Listeners.ToList())
                    {
                        listener.OnExplosionCoverScreen();
                    }

                    // The transition is held on the covering frame while the smoke fades; the
                    // tween's OnBegin resumes it.
                    _ExplosionTransition.Playing = false;

                    ClearSmoke();

                }, true);
                _ExplosionTransition.Visible = true;
                _ExplosionTransition.Playing = true;
            }, true);
        }

        private void ClearSmoke()
        {
            _SmokeFullScreen.Visible = true;
            // Fades the full-screen smoke cover's Alpha from its current value down to 0; Reset
            // sets it back to 1 for the next run.
            _Tweener.Tween(_SmokeFullScreen, new { Alpha = 0 }, 0.4f, .9f, true)
                .OnBegin(() =>
                {
                    _ExplosionTransition.Playing = true;
                })
                .OnComplete(
                    () =>
                    {
                        // This completion signal fires only after the smoke tween finishes, which
                        // comes after OnExplosionCoverScreen.
                        foreach (var listener in Listeners.ToList())
                        {
                            listener.OnExplosionComplete();
                        }
                    }
                );
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {

        }

        /// <summary>
        /// Returns every animation to frame 0, hides the effect sprites, restores full smoke
        /// opacity and shows the dynamite again, matching the state Start expects.
        /// </summary>
        public void Reset()
        {
            _DynamiteExplosion.CurrentFrame = 0;
            _DynamiteExplosion.Visible = false;

            _ExplosionDebris.CurrentFrame = 0;
            _ExplosionDebris.Visible = false;

            _ExplosionTransition.CurrentFrame = 0;
            _ExplosionTransition.Visible = false;

            _SmokeFullScreen.Visible = false;
            _SmokeFullScreen.Alpha = 1;

            _Dynamite.Visible = true;
        }

        public void RegisterListener(IExplosionListener listener)
        {
            // Duplicates are ignored, so each listener is notified at most once per event.
            if (Listeners.Contains(listener)) return;

            Listeners.Add(listener);
        }

        public void DeregisterListener(IExplosionListener listener)
        {
            if (!Listeners.Contains(listener)) return;

            Listeners.Remove(listener);
        }

        public override void Dispose()
        {
            base.Dispose();

            // The base is disposed first, then the tweener that owns the smoke fade.
            _Tweener.Dispose();
        }
    }
}
