/*
 * Plays an image interlude framed by fades. A black sprite fades in, the image is revealed as the
 * black fades out, a localized caption appears and later collapses, and after the display time the
 * black fades in again to hide the image and then out again to finish. Listeners are told about
 * the entry cover, the exit cover and the end of the sequence. A generation counter, bumped by
 * Skip and Reset, turns timed callbacks from an earlier run into no-ops.
 */
namespace HF11.Stage1.Objects
{
    using Core.Common.Helper;
    using Core.Common.Objects.Tutorials;
    using Core.Interfaces.Core;
    using HF11.Stage1.Interfaces;
    using Kraken.Core.Assets.PackageData;
    using Kraken.Core.Events;
    using Kraken.Core.GameLogic;
    using Kraken.Core.Graphics.Glide;
    using Kraken.Core.Graphics.Sprites;
    using Kraken.Core.Language;
    using OpenTK;
    using System;
    using System.Collections.Generic;

    [ObjectTag("HF11ImageTransition")]
    public class HF11TransitionImage : CustomObject, IF1ImageTransition
    {
        /// <summary>
        /// Group identifier created for this object and passed to every TimedCallback it schedules.
        /// </summary>
        private readonly string _Callbacks;
        /// <summary>
        /// Seconds for a single fade step, and a full run uses four of them plus the display time.
        /// </summary>
        private readonly float _FadeDuration;
        private readonly TimeSpan _ImageDisplayDuration;
        private readonly TimeSpan _TextDisplayTime;
        private readonly TimeSpan _TextDuration;

        private readonly Sprite _Black;
        private readonly Sprite _Image;
        private readonly NinePatchTextBox _TextBox;
        private readonly string _Text;

        private readonly Tweener _Tweener = new Tweener(true);
        private readonly List<IF1ImageTransitionListener> _Listeners = new List<IF1ImageTransitionListener>();

        /// <summary>
        /// Incremented by Skip and Reset, while each timed callback captures it when it is
        /// scheduled and acts only if the value still matches when it fires.
        /// </summary>
        private int _Generation;

        public HF11TransitionImage(ParsedPackage package)
            : base(package, true)
        {
            this._Callbacks = CallbackGroup.Create(this);
            this._Black = this.Get<Sprite>(this.Name + "-Black");
            this._FadeDuration = this.GetValue<float>("FadeDuration");

            this._Image = this.Get<Sprite>(this.Name + "-Image");
            this._ImageDisplayDuration = TimeSpan.FromSeconds(this.GetValue<float>("DisplayDuration"));

            this._TextBox = this.Get<NinePatchTextBox>(this.Name + "-TextBox");
            this._TextDisplayTime = TimeSpan.FromSeconds(this.GetValue<float>("TextDisplayTime"));
            this._TextDuration = TimeSpan.FromSeconds(this.GetValue<float>("TextDuration"));
            // The caption is resolved once here, so it uses the language that was active at
            // construction.
            this._Text = LanguageManager.GetString(this.GetValue<string>("TextKey"));
        }

        public void Start()
        {
            // Captured for the display timer below, so if Skip or Reset runs in the meantime, the
            // timer sees a different value and does not start a second fade-out.
            int generation = this._Generation;
            this._Black.Alpha = 0f;
            this._Black.Visible = true;
            this._Tweener.Tween(this._Black, new { Alpha = 1 }, this._FadeDuration)
                .OnComplete(() =>
                {
                    this._Image.Visible = true;
                    this._Tweener.Tween(this._Black, new { Alpha = 0 }, this._FadeDuration)
                        .OnComplete(() =>
                        {
                            // show text
                            this.ShowText();

                            // The display timer starts once the image is fully uncovered and runs
                            // alongside the caption timer from ShowText; for example,
                            // DisplayDuration 5 with TextDuration 3 collapses the caption at 3 s
                            // and begins the fade-out at 5 s.
                            new TimedCallback(
                                this._ImageDisplayDuration,
                                () =>
                                {
                                    if (generation == this._Generation)
                                    {
                                        this.StartFadeOut();
                                    }
                                },
                                this._Callbacks);
                        });

                    // The entry cover is reported after the uncovering tween has started, while
                    // the black sprite is still opaque.
                    foreach (IF1ImageTransitionListener listener in this._Listeners)
                    {
                        listener.OnEnterScreenCover(this);
                    }
                });
        }

        public void Skip()
        {
            // The generation is bumped first so the pending display timer does nothing, and the
            // fade-out then runs straight away.
            this._Generation++;
            this.StartFadeOut();
        }

        private void ShowText()
        {
            int generation = this._Generation;
            this._TextBox.Visible = true;
            this._TextBox.ChangeText(this._Text, this._TextDisplayTime);
            new TimedCallback(
                this._TextDuration,
                () =>
                {
                    // Caption timers from an earlier run are ignored, so they cannot collapse a
                    // newer caption.
                    if (generation == this._Generation)
                    {
                        this._TextBox.ChangeSize(Vector2.Zero, this._TextDisplayTime);
                    }
                },
                this._Callbacks);
        }

        private void StartFadeOut()
        {
            // The caption is collapsed here as well, which covers a skip that happens before the
            // caption timer fires.
            this._TextBox.ChangeSize(Vector2.Zero, this._TextDisplayTime);
            this._Tweener.Tween(this._Black, new { Alpha = 1 }, this._FadeDuration)
                .OnComplete(() =>
                {
                    this._Image.Visible = false;
                    this._Tweener.Tween(this._Black, new { Alpha = 0 }, this._FadeDuration)
                        .OnComplete(() =>
                        {
                            foreach (IF1ImageTransitionListener listener in this._Listeners)
                            {
                                listener.OnTransitionComplete(this);
                            }
                        });

                    // The exit cover is reported after the image is hidden, once the final fade
                    // has begun.
                    foreach (IF1ImageTransitionListener listener in this._Listeners)
                    {
                        listener.OnExitScreenCover(this);
                    }
                });
        }

        public void Reset()
        {
            this._Generation++;
            // TimeSpan.Zero collapses the text box at once, and it is then left visible at zero
            // size.
            this._TextBox.ChangeSize(Vector2.Zero, TimeSpan.Zero);
            this._Tweener.TargetCancel(this._Black);
            this._Black.Alpha = 0.0f;
            this._Black.Visible = false;
            this._Image.Visible = false;
            this._TextBox.Visible = true;
        }

        public void RegisterListener(IF1ImageTransitionListener listener)
        {
            if (!this._Listeners.Contains(listener))
            {
                this._Listeners.Add(listener);
            }
        }

        public void DeregisterListener(IF1ImageTransitionListener listener)
        {
            if (this._Listeners.Contains(listener))
            {
                this._Listeners.Remove(listener);
            }
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            // Do nothing
        }
    }
}
