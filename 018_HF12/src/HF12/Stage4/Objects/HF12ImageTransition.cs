/*
 * Plays a timed image interlude. A black sprite fades in to cover the screen, the image is
 * revealed as the black fades out, and a text box opens. After a set time the sequence runs in
 * reverse to hide the image. Fades tween the black sprite's alpha through a Glide tweener, while
 * text and display timing use timed callbacks. Listeners hear when the screen is covered on the
 * way in and on the way out, and when the sequence is finished.
 */
using Core.Common.Helper;
using Core.Common.Objects.Tutorials;
using Core.Interfaces.Core;
using HF12.Stage4.Interfaces;
using Kraken.Core;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.Events;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.GameLogic;
using Kraken.Core.Interfaces;
using Kraken.Core.Language;
using Kraken.Core.Layout;
using OpenTK;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kraken.Core.Graphics.Glide;

namespace HF12.Stage4.Objects
{
    [ObjectTag("HF12ImageTransition")]
    public class HF12ImageTransition : CustomObject, IChaseImageTransition
    {
        private readonly string _Callbacks;
        private readonly float _FadeDuration;
        private readonly TimeSpan _ImageDisplayDuration;
        private readonly TimeSpan _TextDisplayTime;
        private readonly TimeSpan _TextDuration;

        private readonly Sprite _Black;
        private readonly Sprite _Image;
        private readonly NinePatchTextBox _TextBox;
        private readonly string _Text;

        private readonly Tweener _Tweener = new Tweener();

        private readonly List<IChaseImageTransitionListener> _Listeners = new List<IChaseImageTransitionListener>();

        /// <summary>
        /// Reset raises this counter. Each timed callback captures its value when it is scheduled
        /// and acts only if the value is unchanged when it fires, so callbacks from before a reset
        /// do nothing.
        /// </summary>
        private int _ResetCount;

        /// <summary>
        /// Child sprites and the text box are found by this object's name plus a suffix. Every
        /// duration except FadeDuration is read as seconds and turned into a TimeSpan, and the text
        /// is looked up from TextKey through the language manager.
        /// </summary>
        public HF12ImageTransition(ParsedPackage package) 
            : base(package, true, false)
        {
            this._Callbacks = CallbackGroup.Create(this);
            this._Black = this.Get<Sprite>(this.Name + "-Black");
            this._FadeDuration = this.GetValue<float>("FadeDuration");
            this._Image = this.Get<Sprite>(this.Name + "-Image");
            this._ImageDisplayDuration = TimeSpan.FromSeconds(this.GetValue<float>("DisplayDuration"));
            this._TextBox = this.Get<NinePatchTextBox>(this.Name + "-TextBox");
            this._TextDisplayTime = TimeSpan.FromSeconds(this.GetValue<float>("TextDisplayTime"));
            this._TextDuration = TimeSpan.FromSeconds(this.GetValue<float>("TextDuration"));
            this._Text = LanguageManager.GetString(this.GetValue<string>("TextKey"));
        }

        /// <summary>
        /// With FadeDuration 0.5 and DisplayDuration 3, the screen is black at 0.5s, the image is
        /// fully shown and the text opens at 1s, and StartFadeOut runs at 4s.
        /// </summary>
        public void Start()
        {
            this._Black.Alpha = 0;
            this._Black.Visible = true;
            this._Tweener.Tween(this._Black, new { Alpha = 1 }, this._FadeDuration).OnComplete(() =>
            {
                // The image is switched on only while the black sprite is at full alpha.
                this._Image.Visible = true;
                this._Tweener.Tween(this._Black, new { Alpha = 0 }, this._FadeDuration).OnComplete(() =>
                {
                    this.ShowText();
                    var resetCount = this._ResetCount;
                    new TimedCallback(this._ImageDisplayDuration, () => { if (resetCount == this._ResetCount) this.StartFadeOut(); }, this._Callbacks);
                });

                // Listeners are told only after the fade back out has been queued, while the black
                // is still at full alpha.
                foreach (var listener in this._Listeners)
                    listener.OnEnterScreenCover(this);
            });
        }

        public void Skip()
        {
            return;
        }

        private void ShowText()
        {
            this._TextBox.Visible = true;

            this._TextBox.ChangeText(this._Text, this._TextDisplayTime);

            var resetCount = this._ResetCount;
            // Closes the text box TextDuration after it opened. StartFadeOut closes it as well, so
            // whichever comes first shrinks it.
            new TimedCallback(this._TextDuration, () => { if (resetCount == this._ResetCount) this._TextBox.ChangeSize(Vector2.Zero, this._TextDisplayTime); }, this._Callbacks);
        }

        private void StartFadeOut()
        {
            this._TextBox.ChangeSize(Vector2.Zero, this._TextDisplayTime);

            this._Tweener.Tween(this._Black, new { Alpha = 1 }, this._FadeDuration).OnComplete(() =>
            {
                // The image is hidden while the screen is fully black, mirroring Start.
                this._Image.Visible = false;
                this._Tweener.Tween(this._Black, new { Alpha = 0 }, this._FadeDuration).OnComplete(() =>
                {
                    // Completion is reported only after the black has faded away again.
                    foreach (var listener in this._Listeners)
                        listener.OnTransitionComplete(this);
                });

                foreach (var listener in this._Listeners)
                    listener.OnExitScreenCover(this);
            });
        }

        public void RegisterListener(IChaseImageTransitionListener listener)
        {
            // Duplicate registrations are ignored, so each listener is told once per event.
            if (!this._Listeners.Contains(listener))
                this._Listeners.Add(listener);
        }
        public void DeregisterListener(IChaseImageTransitionListener listener)
        {
            if (this._Listeners.Contains(listener))
                this._Listeners.Remove(listener);
        }

        public void Reset()
        {
            // Invalidates every pending timed callback before the visuals are cleared.
            this._ResetCount++;
            this._TextBox.ChangeSize(Vector2.Zero, TimeSpan.Zero);
            // Stops any running fade on the black sprite, so its chain of completions does not
            // continue after the reset.
            this._Tweener.TargetCancel(this._Black);
            this._Black.Alpha = 0;
            this._Black.Visible = false;
            this._Image.Visible = false;
            this._TextBox.Visible = true;
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            return;
        }
    }
}
