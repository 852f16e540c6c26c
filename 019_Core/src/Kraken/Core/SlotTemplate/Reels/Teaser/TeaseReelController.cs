/*
 * Spin controller that keeps a reel spinning in a tease phase before letting it stop. While
 * Teasing is true, each post-start update counts down a tease timer; when it runs out, the reel is
 * unlocked and stopped. OnPreStart clears Teasing, and a skipped spin ends teasing at once and
 * restores the target speed.
 */
using System;
using Kraken.Core.GameLogic.Reels;
using Kraken.Core.GameLogic.Reels.Controllers;

namespace Kraken.Core.SlotTemplate.Reels.Teaser
{
    public class TeaseReelController : ReelSpinController
    {
        public bool Teasing { get; set; }

        private readonly double _TeaseSpeed;
        private double _TeaseDuration;
        /// <summary>
        /// One countdown per controller, shared by all reels it drives; reset to _TeaseDuration
        /// when it expires.
        /// </summary>
        private double _CurrentTeaseDuration;

        public TeaseReelController(string name, double accelerationRate, double decelerationRate, double targetSpeed, double spinDurInSec, double bounceStength, double bounceDuration, double teaseSpeed, double teaseDuration) 
            : base(name, accelerationRate, decelerationRate, targetSpeed, spinDurInSec, bounceStength, bounceDuration)
        {
            _TeaseSpeed = teaseSpeed;
            _TeaseDuration = teaseDuration;
            _CurrentTeaseDuration = teaseDuration;
        }

        public override void OnPreStart(Reel reel, TimeSpan timeSinceUpdate)
        {
            base.OnPreStart(reel, timeSinceUpdate);
            Teasing = false;
        }

        public override void OnPostStart(Reel reel, TimeSpan timeSinceUpdate)
        {
            if (Teasing)
            {
                var reelSpin = _SpinReelData[reel];
                // Elapsed time is scaled by 0.1, so a tease duration of 0.5 lasts 5 seconds.
                _CurrentTeaseDuration -= timeSinceUpdate.TotalSeconds *0.1f;
                if (_CurrentTeaseDuration <= 0)
                {
                    _CurrentTeaseDuration = _TeaseDuration;
                    Teasing = false;
                    reel.SpinLock = false;
                    reel.StopSpin();
                }
            }
            base.OnPostStart(reel, timeSinceUpdate);
        }

        protected override bool EndLogic(Reel reel, TimeSpan timeSinceLastUpdate)
        {
            // Spins that are not skipped go straight to the base end logic.
            if (!reel.SkipSpin)
            {
                return base.EndLogic(reel, timeSinceLastUpdate);
            }
            
            // A skipped spin snaps to the target speed and drops teasing and the lock first; the
            // tease countdown is not reset here.
            _SpinReelData[reel].Speed = _TargetSpeed;
            Teasing = false;
            reel.SpinLock = false;
            return base.EndLogic(reel, timeSinceLastUpdate);
        }


    }
}
