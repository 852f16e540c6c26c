/*
 * Shows a looping sprite animation over the reel screen while a reel teases, and marks that reel's
 * controller as teasing. StopAnimation hides the sprite again.
 */
using Kraken.Core.GameLogic.Reels;
using Kraken.Core.GameLogic.Reels.Controllers;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Layout;
using OpenTK;

namespace Kraken.Core.SlotTemplate.Reels.Teaser
{
    public class SlowDownTeaseAnim : TeaseAnimation
    {
        /// <summary>
        /// Created once, hidden and stopped. Start and Stop only switch its visibility, playback
        /// and alpha.
        /// </summary>
        private AnimSprite _ReelTeaseAnim;

        public SlowDownTeaseAnim(int teaseZ) 
        {
            // A container named "ReelScreen" must exist when this runs, because the anchor is read
            // from it here. 39 frames at 24 fps loop in about 1.6 seconds.
            _ReelTeaseAnim = new AnimSprite("Graphics/Gamewide/Reelscreen/Animations/SpotWildsSirenAp", 39,
                                            "sirenaponly_{0:00}", 0)
                {
                    ParentAnchor = Container.GetContainerByName("ReelScreen").TopLeftAnchor,
                    Offset = new Vector2(0, 0),
                    Visible = false,
                    Playing = false,
                    Fps = 24,
                    VerticalAlign = Sprite.VerticalAlignment.TOP,
                    HorizontalAlign = Sprite.HorizontalAlignment.CENTER,
                    EndBehaviour = AnimSprite.EndAnimBehaviour.LOOP_AT_END,
                    Z=teaseZ
                };
        }

        public override void StartAnimation(Reel reel)
        {
            ((TeaseReelController)reel.ReelControllerRef).Teasing = true;
            Playing = true;
            _ReelTeaseAnim.Alpha = 1;
                
            // The position is fixed relative to the reel screen's top-left, whichever reel is
            // passed.
            _ReelTeaseAnim.Offset = new Vector2(500, 35);
            _ReelTeaseAnim.Playing = true;
            _ReelTeaseAnim.Visible = true;
        }

        public override void StopAnimation(ReelSet reelset)
        {
            Playing = false;
            // Alpha 0 and Visible false both hide the sprite, and StartAnimation restores both.
            _ReelTeaseAnim.Alpha = 0;
            _ReelTeaseAnim.Playing = false;
            _ReelTeaseAnim.Visible = false;
        }
        public override void UpdateReel(Reel reel)
        {
        }
    }
}
