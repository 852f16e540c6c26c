using System;
using System.Collections.Generic;
using System.Linq;
using Kraken.Core.Assets;
using Kraken.Core.GameLogic;
using Kraken.Core.Interfaces;
using OpenTK;
using static Kraken.Core.UsefulThings;

namespace Kraken.Core.Graphics.Sprites
{
	/// <summary>
	/// Holds a list of animations, to make one interchangeable animation
	/// The GameMode places the animations at the correct depth, so the class is not responsible for that
	/// </summary>
	public class CompoundAnimSprite : GameObject, IRotatable, IScalable, IAlphable, IColourable
	{
		/// <summary>
		/// Animations stored in the class
		/// </summary>
		protected readonly Dictionary<string, AnimSprite> _Animations = new Dictionary<string, AnimSprite>();

		/// <summary>
		/// Set animation queue
		/// </summary>
		protected readonly List<string> _NextAnimations = new List<string>();

		/// <summary>
		/// Current animation (That is being played)
		/// </summary>
		public virtual string CurrentKey { get; private set; }

		/// <summary>
		/// Get the current sprite
		/// </summary>
		public AnimSprite CurrentSprite => _Animations[CurrentKey];

		/// <summary>
		/// The constructor
		/// </summary>
		/// <param name="defaultKey">Animation key for the initial animation</param>
		/// <param name="defaultAnimation">The initial animation</param>
		public CompoundAnimSprite(string defaultKey, AnimSprite defaultAnimation):base(true)
		{
			AddAnimation(defaultKey, defaultAnimation);
			CurrentKey = defaultKey;
			// AddAnimation stops and hides the sprite, so playback is started here.
			CurrentSprite.Playing = true;
		}
		
		/// <summary>
		/// Add an animation to the compound class
		/// </summary>
		/// <param name="key">Key to store the sprite at</param>
		/// <param name="sprite">The sprite to store</param>
		public void AddAnimation(string key, AnimSprite sprite)
		{
			if (_Animations.ContainsKey(key))
			{
				throw new ArgumentException("The given key " + key + " already exists in the Character");
			}
			
			AddSprite(sprite);
			sprite.Playing = false;
			sprite.Visible = false;
			// Kept after firing (false), so every finish of this sprite can advance the queue.
			sprite.AddEndAction(OnAnimComplete, false); // Set the on end method to be called
			_Animations.Add(key, sprite);
		}

		/// <summary>
		/// Remove an animation from the compound class
		/// </summary>
		/// <param name="key">Key to remove</param>
		public virtual void RemoveAnimation(string key)
		{
			if (_Animations.ContainsKey(key))
			{
				// Stops drawing the sprite before it is disposed.
				RemoveSprite(_Animations[key]);
				// Make sure the action isn't performed
				_Animations[key].RemoveEndActions();
				_Animations[key].Dispose();
				_Animations.Remove(key);
			}
		}
		
		/// <summary>
		/// Action to perform when the current animation is complete
		/// </summary>
		/// <param name="anim">The completed animation</param>
		public virtual void OnAnimComplete(AnimSprite anim)
		{
			// With an empty queue, the current sprite keeps its own end behaviour, e.g. looping.
			switch (_NextAnimations.Count)
			{
				case 0:
					// No next animation so do nothing
					return;
				default:
					string nextKey = _NextAnimations.First();
					// An unknown key throws before anything changes, so it stays at the head of
					// the queue.
					if (!_Animations.ContainsKey(nextKey))
					{
						throw new ArgumentOutOfRangeException("nextAnim", "The given key "+nextKey+" does not exist for the NextAnimation to play");
					}
					ChangeAnimation(nextKey);
					// Dequeued only after the change succeeds.
					_NextAnimations.RemoveAt(0);
					break;
			}
		}
		
		/// <summary>
		/// Do the update
		/// </summary>
		/// <param name="timeSinceLastUpdate"><see cref="GameLogic.GameObject.Update" /></param>
		public override void Update(TimeSpan timeSinceLastUpdate)
		{
		}

		/// <summary>
		/// Change the animation
		/// </summary>
		/// <param name="key">Key to the animation to change to</param>
		public virtual void ChangeAnimation(string key)
		{
			if (!_Animations.ContainsKey(key))
			{
				throw new ArgumentOutOfRangeException("key", "The given key " + key + " does not exist when changing animations for the character");
			}
			
			// Stop playing and remove the current animation
			CurrentSprite.Visible = false;
			CurrentSprite.Playing = false;

			// Set the new animation
			CurrentKey = key;
			// The new sprite takes the compound's visibility, not its own earlier state.
			CurrentSprite.Visible = Visible;
			CurrentSprite.Restart();
			// Set through the property so SetFrame updates the texture and fires that frame's
			// actions.
			CurrentSprite.CurrentFrame = (CurrentSprite.Fps > 0)? CurrentSprite.LowerFrameBound : CurrentSprite.UpperFrameBound;
			// Only the current sprite follows position changes, so the incoming one is moved into
			// place here.
			CurrentSprite.Position = Position;
		}

		/// <summary>
		/// Add an animation to the 'queue' for the animation
		/// </summary>
		/// <param name="nextKey">Key to the animation to play after the current one</param>
		/// <param name="forceChange">Should the next animation be forced to change</param>
		public virtual void SetNextAnimation(string nextKey, bool forceChange = false)
		{
			SetNextAnimation(new List<string>{nextKey}, forceChange);
		}
		/// <summary>
		/// Add multiple animations to the 'queue' for the animation
		/// </summary>
		/// <param name="nextKeys">Keys of animations to play after the current one</param>
		/// <param name="forceChange">Should the next animation be forced to change</param>
		public virtual void SetNextAnimation(IEnumerable<string> nextKeys, bool forceChange = false)
		{
			// Replaces the queue rather than appending to it.
			_NextAnimations.Clear();
			_NextAnimations.AddRange(nextKeys);
			// A stopped sprite will not finish again, so the change starts at once; forceChange
			// does this too and consumes the first key.
			if (!this.Playing || forceChange)
			{
				// Start the change now, by 'calling' the end anim function with nothing to change
				OnAnimComplete(null);
			}
		}

		/// <inheritdoc/>
		public override void SetPosition(float x, float y)
		{
			base.SetPosition(x, y);
			// Only the current sprite is moved; the others get the position when ChangeAnimation
			// switches to them.
			CurrentSprite.Position = new Vector2(x, y);
		}

		/// <summary>
		/// Set the X-Pos for the character
		/// </summary>
		public override float X
		{
			get { return base.X; }
			set 
			{
				base.X = value;
				CurrentSprite.X = value;
			}
		}

		/// <summary>
		/// Set the Y-Pos for the character
		/// </summary>
		public override float Y
		{
			get { return base.Y; }
			set
			{
				base.Y = value;
				CurrentSprite.Y = value;
			}
		}

		/// <summary>
		/// Set the layer position
		/// </summary>
		public override Vector2 Position
		{
			get { return base.Position; }
			set
			{
				base.Position = value;
				CurrentSprite.Position = value;
			}
		}

		/// <summary>
		/// Set the visible value for the animation
		/// </summary>
		public override bool Visible
		{
			get { return base.Visible; }
			set
			{
				base.Visible = value;
				// All sprites are hidden first so only the current one can end up visible.
				foreach (var sprite in _Animations.Values)
				{
					sprite.Visible = false; //Make sure they are all hidden
				}
				CurrentSprite.Visible = value;
			}
		}

		/// <summary>
		/// Set whether the animation is playing
		/// </summary>
		public virtual bool Playing
		{
			get { return CurrentSprite.Playing;  }
			set { CurrentSprite.Playing = value; }
		}

		#region ISpritable

		/// <summary>
		/// Get or set the sprite rotation/angle in radians
		/// </summary>
		public virtual float Rotation
		{
			get { return CurrentSprite.Rotation; }
			set { CurrentSprite.Rotation = value; }
		}

		/// <summary>
		/// Rotates the sprite by an increment.
		/// </summary>
		/// <param name="rotation">Amount to increase rotation by.</param>
		public virtual void Rotate(float rotation)
		{
			CurrentSprite.Rotate(rotation);
		}

		/// <summary>
		/// Set the sprite scale
		/// </summary>
		public virtual float Scale
		{
			set { CurrentSprite.Scale = value; }
		}
		
		/// <summary>
		/// Get or set the sprite scale in the X direction
		/// </summary>
		public virtual float ScaleX
		{
			get { return CurrentSprite.ScaleX; }
			set { CurrentSprite.ScaleX = value; }
		}
		/// <summary>
		/// Get or set the sprite scale in the Y direction
		/// </summary>
		public virtual float ScaleY
		{
			get { return CurrentSprite.ScaleY; }
			set { CurrentSprite.ScaleY = value; }
		}

		/// <summary>
		/// Get or set the sprite alpha transparency. 1.0 = opaque; 0.5 = semi-transparent; 0.0 = transparent;
		/// </summary>
		public virtual float Alpha
		{
			get { return CurrentSprite.Alpha; }
			set { CurrentSprite.Alpha = value; }
		}

		/// <summary>
		/// Get or set the colour of the sprite, white does not affect the sprite.
		/// Colours will only be drawn if the sprite is attached to a GraphicsManager
		/// </summary>
		public virtual Colour Colour
		{
			get { return CurrentSprite.Colour; }
			set { CurrentSprite.Colour = value; }
		}
		
		#endregion

		/// <summary>
		/// Set the invisible override
		/// </summary>
		public override void SetInvisibleOverride(bool invisibleOverride)
		{
			// Visible is set before the base call so every stored sprite is hidden and the current
			// one updated.
			Visible = invisibleOverride;
			base.SetInvisibleOverride(invisibleOverride);
		}
	}
}
