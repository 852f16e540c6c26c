/*
 * Abstract animation for a teased reel: StartAnimation begins on a reel, UpdateReel moves it to
 * another reel while Playing, and StopAnimation ends it for the reelset; subclasses set Playing
 * themselves.
 */
using System;
using Kraken.Core.GameLogic;
using Kraken.Core.GameLogic.Reels;
using Kraken.Core.GameLogic.Reels.Controllers;

namespace Kraken.Core.SlotTemplate.Reels.Teaser
{
    public abstract class TeaseAnimation : GameObject
    {
        public bool Playing { get; protected set; }

        protected TeaseAnimation() : base(true, false)
        {
        }

        public abstract void StartAnimation(Reel reel);
        public abstract void StopAnimation(ReelSet reelset);
        public override void Update(TimeSpan timeSinceLastUpdate) { }

        public abstract void UpdateReel(Reel reel);
    }
}
