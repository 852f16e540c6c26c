/*
 * Animates a currency amount shown in a TextPrinter by tweening a private long property. Each set
 * of that property formats the value into the text, using the custom formatter if one is set and
 * the region's currency format otherwise. The tweener is static and shared by every counter, and
 * each count first cancels this counter's earlier tweens. _TargetValue records the destination, so
 * that increments and cancels work from the final value rather than the displayed one.
 */
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Glide;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Layout;
using Kraken.Core.Platform;
using System;

namespace Kraken.Core.SlotTemplate.Utils
{
    public class ValueCounter : GameObject
    {
        private readonly TextPrinter _TextPrinter;
        private readonly Currency.SupportedRegion _SupportedRegion;
        private Func<Currency, string> _FormatMethod;
        /// <summary>
        /// The tweener is shared by all counters, so cancels are aimed at this instance with
        /// TargetCancel.
        /// </summary>
        private static readonly Tweener _Tweener = new Tweener(true);

        public ValueCounter(TextPrinter textPrinter, Currency.SupportedRegion supportedRegion) 
                            : base(false, true)
        {
            _TextPrinter = textPrinter;
            _SupportedRegion = supportedRegion;
        }
        
        private Currency _TargetValue;
        private Currency _CurrencyValue;

        /// <summary>
        /// The tween's anonymous object names this property, so every tween step passes through the
        /// setter and refreshes the text.
        /// </summary>
        private long CurrencyValue
        {
            get { return (long)_CurrencyValue; }
            set
            {
                _CurrencyValue = (Currency)value;
                _TextPrinter.Text = _FormatMethod?.Invoke(_CurrencyValue) ?? _CurrencyValue.ToString(_SupportedRegion);

            }
        }

        public void CountToValue(Currency endValue, TimeSpan time, Action onComplete = null)
        {
            _TargetValue = endValue;
            _Tweener.TargetCancel(this);
            // A zero duration sets the final value at once and calls onComplete synchronously.
            if (time.Equals(TimeSpan.Zero))
            {
                CurrencyValue = (long)endValue;
                if(onComplete != null) onComplete();
                return;
            }
            var tween = _Tweener.Tween(this, new { CurrencyValue = (long)endValue }, (float)time.TotalSeconds);
            
            if (onComplete == null) return;
            tween.OnComplete(onComplete);

        }

        public void IncrementValueBy(Currency add, TimeSpan time, Action onComplete)
        {
            // The amount is added to the target, not to the shown value. For example, with a
            // target of 100 while 40 is displayed, adding 50 counts to 150.
            CountToValue(_TargetValue + add, time, onComplete);
        }

        public void Cancel(bool showEndValue)
        {
            _Tweener.TargetCancel(this);
            if(!showEndValue) return;
            // With showEndValue set to false, the text stays at whatever partial value the tween
            // last wrote.
            CurrencyValue = (long)_TargetValue;
        }

        public void SetFormat(Func<Currency, string> formatMethod)
        {
            // The new formatter takes effect on the next value set, and the current text is not
            // redrawn.
            _FormatMethod = formatMethod;
        }


        public override void Dispose()
        {
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }
    }
}
