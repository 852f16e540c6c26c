/*
 * Shows the heist's cash as a progress bar and label, and can drain it to zero over a set
 * duration. VisualCash is the single write path for the display and also keeps Cash in step, so
 * the tweener animates that property both for the drain and for cash changes. Start begins a
 * flashing colour tween and the drain; when the drain completes it stops the flash and notifies
 * listeners. Pause and Resume act on the whole tweener, and SetCash and ChangeCash are ignored
 * while the drain plays.
 */
namespace HF11.UI
{
    using System;
    using System.Collections.Generic;
    using HeistCore.Information;
    using Kraken.Core.Assets.PackageData;
    using Kraken.Core.Graphics;
    using Kraken.Core.Graphics.Glide;
    using Kraken.Core.Graphics.Sprites;
    using Kraken.Core.GameLogic;
    using HF11.UI.Interfaces;

    [ObjectTag("HF11CashMeterTimer")]
    public class HF11CashMeterTimer : CustomObject, IHFUICashMeterTimer
    {
        private readonly Tweener _Tweener = new Tweener(true);

        private readonly ProgressBar _ProgressBar;
        private readonly TextPrinter _CashLabel;
        private readonly float _FlashTweenDuration;
        private readonly Colour _FlashColour;

        private long _VisualCash;
        private TimeSpan _Duration;
        private List<IHFUICashMeterTimerListener> _Listeners = new List<IHFUICashMeterTimerListener>();

        public bool Active { get; set; }

        public long Cash { get; private set; }

        public long MaxCash { get; private set; }

        private long VisualCash
        {
            get { return this._VisualCash; }
            set
            {
                // This setter also writes Cash, so while a tween runs, Cash follows the displayed
                // value rather than the tween's target.
                this.Cash = this._VisualCash = value;

                // Progress is the fraction of MaxCash: 250 of 1000 gives 0.25. A MaxCash of 0
                // gives a non-finite float.
                var percentage = (float) this._VisualCash / (float) this.MaxCash;
                this._ProgressBar.Progress = percentage;

                // The N0 format adds group separators and no decimals: 12345 becomes 12,345 under
                // an English culture.
                this._CashLabel.Text = string.Format("{0:N0}", this._VisualCash);
            }
        }

        public HF11CashMeterTimer(ParsedPackage package) : base(package, true, false)
        {
            this._CashLabel = this.Get<TextPrinter>($"{this.Name}-Label");
            this._ProgressBar = this.Get<ProgressBar>(null);

            this._FlashColour = this.GetValue<Colour>("FlashColour");
            this._FlashTweenDuration = this.GetValue<float>("FlashTweenDuration");
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }

        public bool Playing { get; private set; }

        /// <summary>
        /// Must be called before Start; with the default zero duration, the drain tween gets 0
        /// seconds.
        /// </summary>
        public void SetTotalTime(TimeSpan duration)
        {
            this._Duration = duration;
        }

        public void Start()
        {
            this.Playing = true;

            // The flash repeats and reflects until the drain's completion cancels it.
            this._Tweener.Tween(this._ProgressBar,
                    new {Colour = this._FlashColour}, this._FlashTweenDuration)
                .Repeat()
                .Reflect();

            // Drains from the current VisualCash down to 0 over the set duration.
            this._Tweener.Tween(this, new {VisualCash = 0}, (float) this._Duration.TotalSeconds)
                .OnComplete(() =>
                {
                    this._Tweener.TargetCancel(this._ProgressBar);

                    // Reverse iteration lets a listener deregister itself during CashDepleted
                    // without skipping the others.
                    for (var i = this._Listeners.Count - 1; i >= 0; i--)
                    {
                        this._Listeners[i].CashDepleted(this);
                    }

                });
        }

        public void Pause()
        {
            if (!this.Playing)
            {
                return;
            }

            this.Playing = false;

            // Pausing the tweener halts both the drain and the flash, so the colour is set back to
            // white rather than left mid-flash.
            this._Tweener.Pause();

            this._ProgressBar.Colour = Colour.White;
        }

        public void Resume()
        {
            if (this.Playing)
            {
                return;
            }

            this.Playing = true;

            // Resumes every tween in this tweener, including any pending cash change tween.
            this._Tweener.Resume();
        }

        public void SetCash(long cash, long maxCash)
        {
            // Ignored while draining, so the drain's values are not overwritten.
            if (this.Playing)
            {
                return;
            }

            this.Cash = cash;
            this.MaxCash = maxCash;

            // Cancelling this object's tweens stops a running ChangeCash tween from later
            // overwriting the new value.
            this._Tweener.TargetCancel(this);
            this.VisualCash = cash;
        }
        public void ChangeCash(long cash, TimeSpan updateTime)
        {
            if (this.Playing)
            {
                return;
            }

            // Cash is clamped to the range 0 to MaxCash: 900 plus 250 with MaxCash 1000 gives
            // 1000, and the display then tweens there over updateTime.
            this.Cash += cash;
            if (this.Cash < 0)
            {
                this.Cash = 0;
            }

            if (this.Cash > this.MaxCash)
            {
                this.Cash = this.MaxCash;
            }

            this._Tweener.Tween(this, new {VisualCash = this.Cash}, (float) updateTime.TotalSeconds);
        }

        public void Reset()
        {
            // Only the bar colour is reset; the cash values and tweens are left as they are.
            this._ProgressBar.Colour = Colour.White;
        }

        public void RegisterListener(IHFUICashMeterTimerListener listener)
        {
            // Duplicates are ignored, so each listener gets one CashDepleted call per drain.
            if (this._Listeners.Contains(listener))
            {
                return;
            }

            this._Listeners.Add(listener);
        }

        public void DeregisterListener(IHFUICashMeterTimerListener listener)
        {
            if (!this._Listeners.Contains(listener))
            {
                return;
            }
            
            this._Listeners.Remove(listener);
        }
    }
}
