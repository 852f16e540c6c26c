/*
 * Drives the control bar's autoplay display and the animated cancel panel from the base manager's
 * configuration, and reads counts and stake from NativeGame. Adding or using games updates a pound
 * value counter showing the remaining games times the stake. While banked games are not yet being
 * played, configuration changes scale the cancel box and cancel button in or out. Once play starts
 * the panel is hidden and stays so until autoplay is cancelled.
 */
using System;
using Kraken.Core.Graphics.Glide;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Platform;
using Kraken.Core.Input;
using Kraken.Core.SlotTemplate.Autoplay;
using Kraken.Core.SlotTemplate.Utils;

namespace Kraken.Core.SlotTemplate.ButtonPanel.IPub2ControlBar.Autoplay
{
    class ControlBarAutoplayManager : BaseAutoplayButtonManager
    {
        public ControlBarAutoplayManager(BaseButtonPanel buttonPanel)
        : base(buttonPanel)
        {
            // The text printer, cancel button and cancel box are looked up by name in the panel's
            // scene, so those names must exist there.
            var autoplayTextPrinter = buttonPanel.GetObjectFromScene<TextPrinter>("ControlBarAutoplayAmount");
            _AutoplayTotalValueCounter = new ValueCounter(autoplayTextPrinter, Currency.SupportedRegion.GBP);
            _AutoplayCancelButton = buttonPanel.GetObjectFromScene<Button>("AutoplayCancelButton");
            _AutoplayCancelBox = buttonPanel.GetObjectFromScene<Sprite>("AutoplayCancelBox");
        }

        protected override bool IsAutoplayActive => NativeGame.AutoplayController.AutoplayActive;

        protected override int MaxAutoplays => NativeGame.AutoplayController.MaxAutoplayGames;

        protected override int AutoplaysRemaining => NativeGame.AutoplayController.AutoplayGamesRemaining;

        protected override Currency CurrentStake => NativeGame.Connector.CurrentStakeValue;

        private readonly ValueCounter _AutoplayTotalValueCounter;
        /// <summary>
        /// Set when a game is consumed and cleared on cancel. While it is set, new adds are refused
        /// and configuration changes do not animate the cancel panel.
        /// </summary>
        private bool _AutoplaysBeingPlayed;

        /// <summary>
        /// Adds are ignored during play or a round. Otherwise the controller banks the games before
        /// the base reapplies the configuration.
        /// </summary>
        public override void AddAutoplays()
        {
            if (_AutoplaysBeingPlayed || InGame)
                return;

            NativeGame.AutoplayController.AddAutoplays();
            base.AddAutoplays();

            UpdateAutoplayText();
        }

        /// <summary>
        /// Shows remaining games times the stake. For example, 5 games at 0.20 count to 1.00 over
        /// 0.1 seconds.
        /// </summary>
        private void UpdateAutoplayText()
        {
            var amount = (Currency)NativeGame.AutoplayController.AutoplayGamesRemaining * CurrentStake;

            _AutoplayTotalValueCounter.CountToValue(amount, TimeSpan.FromSeconds(0.1));
        }

        /// <summary>
        /// Called by the base before it reapplies the configuration, so the flag is already set
        /// when AssessConfigurations runs.
        /// </summary>
        protected override void UseAutoplay()
        {
            _AutoplaysBeingPlayed = true;
            NativeGame.AutoplayController.UseAutoplay();
            UpdateAutoplayText();
        }

        /// <summary>
        /// Runs after UseAutoplay in the base round start, so the cancel panel is hidden once
        /// autoplay play begins.
        /// </summary>
        protected override void OnEnterGameRound()
        {
            base.OnEnterGameRound();

            if (_AutoplaysBeingPlayed)
                AnimateAutoplayCancel(false);
        }

        /// <summary>
        /// Clearing the flag lets later configuration changes animate the panel again, and the text
        /// counts down to the emptied total.
        /// </summary>
        protected override void OnCancelAutoplays()
        {
            _AutoplaysBeingPlayed = false;
            NativeGame.AutoplayController.ClearAutoplay();
            UpdateAutoplayText();
        }

        /// <summary>
        /// Same rule as the base, applied to the control bar's start button and its CANCEL_AUTOPLAY
        /// type.
        /// </summary>
        public override void OnStartButtonPressed(object obj)
        {
            if (obj is ControlBarStartButton btn && btn.StartType != ControlBarStartButton.StartTypes.CANCEL_AUTOPLAY)
                return;

            CancelAutoplays();
        }

        /// <summary>
        /// The add button accepts input only in GAMES_BANKED or NO_GAMES_BANKED, so it is blocked
        /// at the maximum, during play and without credit.
        /// </summary>
        protected override void AutoplayDetailsChanged(Configuration config)
        {
            base.AutoplayDetailsChanged(config);
            _ButtonPanel.GetButton("AddAutoplayButton").InputEnabled = config == Configuration.GAMES_BANKED || config == Configuration.NO_GAMES_BANKED;
        }

        /// <summary>
        /// The base events always fire. The panel animates only when the value actually changes and
        /// autoplays are not being played.
        /// </summary>
        protected override void AssessConfigurations(Configuration previousConfig, Configuration newConfig)
        {
            base.AssessConfigurations(previousConfig, newConfig);
            if (_AutoplaysBeingPlayed)
                return;
            if (previousConfig == newConfig)
                return;
            switch (newConfig)
            {
                case Configuration.GAMES_BANKED:
                case Configuration.PLAYING_GAMES:
                case Configuration.MAX_GAMED_BANKED:
                    AnimateAutoplayCancel(true);
                    break;
                case Configuration.NO_GAMES_BANKED:
                case Configuration.FULL_DEACTIVATED:
                    AnimateAutoplayCancel(false);
                    break;
            }
        }

        private bool _AutoplayCancelShowing;

        private readonly Button _AutoplayCancelButton;
        private readonly Sprite _AutoplayCancelBox;

        /// <summary>
        /// A shared tweener scales the cancel panel, and any running tweens are finished before a
        /// new one starts.
        /// </summary>
        private readonly Tweener _ControlBarTweener = new Tweener(true);

        /// <summary>
        /// The flag guard skips a repeated request. Any running tween on either object is completed
        /// first, so a new one starts from a settled scale. Bringing in resets both objects to
        /// scale 0 and runs 0.3 seconds with BackOut to 1. Going out runs 0.15 seconds with BackIn
        /// to 0.
        /// </summary>
        private void AnimateAutoplayCancel(bool bringIn)
        {
            if (_AutoplayCancelShowing == bringIn)
                return;
            _AutoplayCancelShowing = bringIn;
            _ControlBarTweener.TargetCancelAndComplete(_AutoplayCancelBox);
            _ControlBarTweener.TargetCancelAndComplete(_AutoplayCancelButton);
            float time = bringIn ? 0.3f : 0.15f;
            float scale = bringIn ? 1 : 0;
            if (bringIn)
            {
                _AutoplayCancelBox.Visible = true;
                _AutoplayCancelBox.Scale = 0;
                _AutoplayCancelButton.Visible = true;
                _AutoplayCancelButton.Scale = 0;
            }
            // Box input stays off in both directions. Only the button tween's completion enables
            // input or hides the box.
            _AutoplayCancelBox.InputEnabled = false;
            var ease = bringIn ? (Func<float, float>)Ease.BackOut : Ease.BackIn;
            var complete = bringIn ? (Action)OnAutoplayCloseActive : OnAutoplayCloseDeactive;
            _ControlBarTweener.Tween(_AutoplayCancelBox, new { ScaleX = scale, ScaleY = scale }, time).Ease(ease);
            _ControlBarTweener.Tween(_AutoplayCancelButton, new { ScaleX = scale, ScaleY = scale }, time).Ease(ease).OnComplete(complete);
        }

        private void OnAutoplayCloseActive()
        {
            _AutoplayCancelButton.InputEnabled = true;
            _AutoplayCancelButton.Visible = true;
            _AutoplayCancelButton.Alpha = 1;
            _AutoplayCancelBox.Visible = true;
            _AutoplayCancelBox.Alpha = 1;
        }
        /// <summary>
        /// Leaves the button marked visible but at scale 0 with input off, while the box is hidden.
        /// </summary>
        private void OnAutoplayCloseDeactive()
        {
            _AutoplayCancelBox.Visible = false;
            _AutoplayCancelBox.Scale = 0;
            _AutoplayCancelButton.Visible = true;
            _AutoplayCancelButton.Scale = 0;
            _AutoplayCancelButton.InputEnabled = false;
        }

    }
}
