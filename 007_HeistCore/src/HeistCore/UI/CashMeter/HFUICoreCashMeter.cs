/*
 * Shows a cash amount as a progress bar and an "N0"-formatted label. Cash holds the real value and
 * VisualCash the displayed one, and setting VisualCash redraws both. SetCash jumps straight to a
 * value and cancels any tween on this meter. ChangeCash adds a delta, clamps Cash to the range 0
 * to MaxCash, and tweens VisualCash toward the result over the given time.
 */
using System;
using Core.Interfaces.Heist.UI;
using Core.Interfaces.Heist.UI.Gold;
using HeistCore.Information;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Glide;
using Kraken.Core.Graphics.Sprites;

namespace HeistCore.UI.CashMeter
{
    [ObjectTag("HFUICoreCashMeter")]
    public sealed class HFUICoreCashMeter : CustomObject, IHFUICashMeter
    {

        #region Fields
        private readonly ProgressBar _ProgressBar;
        private readonly Tweener _Tweener = new Tweener(true);

        private readonly TextPrinter _CashLabel;
        private long _VisualCash;
        private long VisualCash
        {
            get { return _VisualCash; }
            set
            {
                _VisualCash = value;
                // Uses float division, so 250 of a 1000 maximum gives a bar progress of 0.25.
                var ratioCash = _VisualCash / (float)MaxCash;

                _ProgressBar.Progress = ratioCash;
                _CashLabel.Text = $"{_VisualCash:N0}";
            }
        }
        #endregion

        #region IHFUICashMeter
        public bool Active { get; set; }
        public long Cash { get; private set; }
        public long MaxCash { get; private set; }
        #endregion

        public HFUICoreCashMeter(ParsedPackage package)
            : base(package)
        {
            _CashLabel = Get<TextPrinter>($"{Name}-Label");
            _ProgressBar = Get<ProgressBar>();
        }

        public void SetCash(long cash, long maxCash)
        {
            Cash = cash;
            MaxCash = maxCash;

            // Cancelling first stops a running ChangeCash tween from later overwriting the value
            // just set.
            _Tweener.TargetCancel(this);
            VisualCash = cash;
        }

        public void ChangeCash(long cash, TimeSpan updateTime)
        {
            Cash += cash;
            if (Cash < 0)
            {
                Cash = 0;
            }

            if (Cash > MaxCash)
            {
                Cash = MaxCash;
            }

            // The target is the clamped Cash. With Cash 900, MaxCash 1000 and a delta of +300, the
            // display tweens toward 1000.
            _Tweener.Tween(this, new { VisualCash = Cash }, (float)updateTime.TotalSeconds);
        }

        public override void Update(TimeSpan timeSinceLastUpdate) { }

        public void Reset() { }
    }
}
