/*
 * Animates a thousands-separated credit number from the value shown now to a target over a given
 * duration. SetCredit or AddCredit records the start and target values and, for a positive
 * duration, starts a count. Update then moves the shown value along a straight line each frame.
 * When the elapsed time reaches the duration, it lands on the target, optionally plays an end
 * sound and notifies registered listeners. CancelCountup jumps straight to the target.
 */
using Core.Interfaces.Core.Audio;
using Core.Interfaces.UI.Listeners;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Sprites;
using OpenTK;
using System;
using System.Collections.Generic;

namespace CreditWheel.Objects
{
    [ObjectTag(nameof(CoinCreditVisual))]
    public sealed class CoinCreditVisual : CustomObject
    {
        private readonly List<ICreditCountupListener> _Listeners;
        private readonly ISoundEffect _CountStartAudio;
        private readonly ISoundEffect _CountEndAudio;
        private long _DisplayValue;
        private bool _IsCounting;
        private TimeSpan _CountTime;
        private TimeSpan _ElapsedTime;
        private long _StartValue;
        private long _TargetValue;
        private bool _PlayAudio;

        public TextPrinter TextDisplay { get; }

        public CoinCreditVisual(ParsedPackage package) : base(package, true, false)
        {
            _Listeners = new List<ICreditCountupListener>();
            TextDisplay = Get<TextPrinter>((s) => s.Name.Contains("ValueText"));

            _IsCounting = false;
            _CountStartAudio = Get<ISoundEffect>((s) => s.Name.Contains("CountStart"));
            _CountEndAudio = Get<ISoundEffect>((s) => s.Name.Contains("CountEnd"));
        }

        private void SetValue(long newValue)
        {
            _DisplayValue = newValue;
            TextDisplay.Text = string.Format("{0:n0}", _DisplayValue);
        }

        public void AddCredit(long increment, TimeSpan duration, bool playAudio = false)
        {
            // During a running count the increment stacks on the pending target, not the
            // mid-animation value. For example, adding 50 while counting 0 to 100 retargets to
            // 150, starting from whatever is shown now.
            SetCredit((_IsCounting ? _TargetValue : _DisplayValue) + increment, duration, playAudio);
        }

        public void SetCredit(long newCredit, TimeSpan duration, bool playAudio = false)
        {
            _StartValue = _DisplayValue;
            _TargetValue = newCredit;
            // A zero or negative duration sets the value at once. The start sound can still play,
            // but no end sound or listener call follows.
            _IsCounting = duration > TimeSpan.Zero;

            if (playAudio)
            {
                _CountStartAudio?.Play();
            }

            if (_IsCounting)
            {
                _CountTime = duration;
                _ElapsedTime = TimeSpan.Zero;
                _PlayAudio = playAudio;
            }
            else
            {
                SetValue(newCredit);
            }
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            _ElapsedTime += timeSinceLastUpdate;
            // This is the progress fraction, capped at 1. With 250 ms of 1000 ms elapsed it is
            // 0.25, so a count from 100 to 500 shows 100 + (long)(400 × 0.25) = 200.
            float percent = Math.Min((float)_ElapsedTime.TotalMilliseconds / (float)_CountTime.TotalMilliseconds, 1.0f);
            long delta = (long)((_TargetValue - _StartValue) * percent);
            SetValue(_StartValue + delta);
            if (_ElapsedTime >= _CountTime)
            {
                // Snaps to the exact target, because the float fraction and the truncating cast
                // can leave the interpolated value short of it.
                SetValue(_TargetValue);
                _IsCounting = false;
                if (_PlayAudio)
                {
                    _CountEndAudio?.Play();
                }
                TriggerListeners();
            }
        }

        public void CancelCountup(bool callComplete = true)
        {
            // Cancelling snaps to the target without playing the end sound.
            if (!_IsCounting)
            {
                return;
            }
            _IsCounting = false;
            SetValue(_TargetValue);
            if (callComplete)
            {
                TriggerListeners();
            }
        }

        private void TriggerListeners()
        {
            // Walking backwards lets a listener deregister itself inside its callback without
            // skipping the others.
            for (int i = _Listeners.Count - 1; i >= 0; i--)
            {
                _Listeners[i].OnCountupComplete();
            }
        }

        public void RegisterListener(ICreditCountupListener listener)
        {
            // Duplicates are ignored, so each listener is notified once per completion.
            if (!_Listeners.Contains(listener))
            {
                _Listeners.Add(listener);
            }
        }

        public void DeregisterListener(ICreditCountupListener listener)
        {
            if (_Listeners.Contains(listener))
            {
                _Listeners.Remove(listener);
            }
        }

        public override bool CanUpdate()
        {
            // Update runs only while a count is active.
            return base.CanUpdate() && _IsCounting;
        }

        public void SetEnabled(bool toEnable)
        {
        }
        public void ConfigureData(Dictionary<string, object> data)
        {
        }
    }
}
