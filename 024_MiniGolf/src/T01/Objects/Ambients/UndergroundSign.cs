/*
 * Spins a sign's animation a configured number of loops each time its button is released. A
 * release while the animation is idle resets the turn count, restarts the animation and sets it to
 * loop. The end-of-animation callback counts each loop end. Once the count reaches NumberOfTurns,
 * it switches the animation to stop at its end. When an end arrives in that stopping mode, the
 * callback returns the animation to frame zero. SetEnabled only toggles whether the button takes
 * input.
 */
using System;
using Core.Interfaces.Core.Input;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.GameLogic;
using Kraken.Core.Input;

namespace T01.Objects.Ambients
{
    [ObjectTag("T01UndergroundSign")]
    public sealed class UndergroundSign : CustomObject, IEnable
    {
        public UndergroundSign(ParsedPackage package)
            : base(package)
        {
            this._Animation = base.Get<AnimSprite>();

            this._Animation.AddEndAction(this.OnAnimationComplete, false);

            this._SpinButton = base.Get<Button>();

            this._SpinButton.OnRelease += this.OnUndergroundRelease;

            this._NumberOfTurns = package.GetValue<int>("NumberOfTurns");
        }

        private void OnAnimationComplete(AnimSprite obj)
        {
            // Each end reached in loop mode counts as one turn. With NumberOfTurns 3, the third
            // counted end switches to STOP_AT_END, so the following end takes the else branch.
            if (this._Animation.EndBehaviour == AnimSprite.EndAnimBehaviour.LOOP_AT_END)
            {
                this._TurnCount++;

                if (this._TurnCount >= this._NumberOfTurns)
                {
                    this._Animation.EndBehaviour = AnimSprite.EndAnimBehaviour.STOP_AT_END;
                }
            }
            else
            {
                // Reached only when the animation is not looping, which puts the sign back on its
                // first frame.
                this._Animation.CurrentFrame = 0;
            }
        }

        private void OnUndergroundRelease(ClickableObject obj)
        {
            // Releases during a spin are ignored, so a running spin is neither restarted nor has
            // its count reset.
            if (this._Animation.Playing)
            {
                return;
            }

            this._TurnCount = 0;

            this._Animation.Restart();
            this._Animation.EndBehaviour = AnimSprite.EndAnimBehaviour.LOOP_AT_END;
        }

        public override void Update(TimeSpan timeSinceLastUpdate) { }

        public void SetEnabled(bool toEnable)
        {
            this._SpinButton.InputEnabled = toEnable;
        }

        private readonly AnimSprite _Animation;
        private readonly Button _SpinButton;
        /// <summary>
        /// Loop ends counted since the last accepted release.
        /// </summary>
        private int _TurnCount;
        private readonly int _NumberOfTurns;
    }
}
