using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Layout;

namespace Kraken.Core.GameLogic.Reels
{
	/// <summary>
	/// A symbol containing an animation instead of a static sprite.
	/// </summary>
	public class AnimatedSymbol:Symbol
	{
		/// <summary>
		/// The animation of this symbol.
		/// </summary>
		protected readonly AnimSprite _Animation;

		/// <summary>
		/// Create a animated symbol
		/// </summary>
		/// <param name="sprite">The animated sprite for this symbol</param>
		/// <param name="statsChar">The stats symbol character attached with this symbol</param>
		/// <param name="parentReel">The parent reel this symbol is attached to. Can be left null if not attached to a reel</param>
		public AnimatedSymbol(AnimSprite sprite, char statsChar, Reel parentReel = null) : base(sprite, statsChar)
		{
			_Animation = sprite;
			// The sprite passed in is reset in place, so the symbol shows its first frame and
			// stays still until a highlight starts.
			_Animation.CurrentFrame = 0;
			_Animation.Playing = false;
			_ParentReel = parentReel;
		}

		/// <summary>
		///  Called when the symbol is highlights a combination after the leanup of the reel. If a highlight action was given it then calls the action with itself, the reel its on and the slot its on as arguments
		/// </summary>
		public override void HighlightStart()
		{
			base.HighlightStart();

			((AnimSprite) GetSprite()).Restart();
		}

		/// <summary>
		/// Called when the symbol is no longer highlighting a combination. Performs the base behaviour plus it stops the animation itself.
		/// </summary>
		public override void HighlightStop()
		{
			base.HighlightStop();
			// Stop and rewind so an idle symbol looks the same as a newly built one.
			_Animation.Playing = false;
			_Animation.CurrentFrame = 0;
		}

		/// <summary>
		/// Create a copy of this symbol
		/// </summary>
		/// <param name="parentReel">The parent reel for the copy to be attached to. This can be left null if the symbol isnt going to be added to a reel</param>
		/// <returns>The new symbol</returns>
		public override Symbol Copy(Reel parentReel = null)
		{
			// This passes _Animation.Copy() rather than _Animation itself, because the constructor
			// resets the frame and playing state of whatever sprite it receives.
			AnimatedSymbol sym = new AnimatedSymbol((AnimSprite) _Animation.Copy(), _StatsSymbol, parentReel)
			{
				_GraphicColour = _GraphicColour,
				_Highlighted = _Highlighted,
				_Dimmed = _Dimmed
			};
			// The initializer only carries the listed fields, so alignment is copied separately.
			sym.SetHorizontalAlignment(this._Animation.HorizontalAlign);
			
			return sym;
		}
	}
}
