using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Kraken.Core.Assets;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.ErrorManagement;
using Kraken.Core.ErrorManagement.Exceptions;
using Kraken.Core.GameLogic;
using static Kraken.Core.UsefulThings;

namespace Kraken.Core.Graphics.Sprites
{
	/// <summary>
	/// Animated Sprite class
	/// This is for a sprite that plays a spritesheet as an animation.
	/// Inherits from the default Sprite.
	/// 
	/// <para><b>Important:</b> The loaded texture packages MUST follow a particular naming rule.
	/// First frame: {name}<b>0</b>.png, second frame: {name}<b>1</b>.png and so on
	/// The name of the frame must be [Texture Name][frame number].png (ie. TestSprite2.png)
	/// TestSprite is the texture name and 2 is the frame number (the third frame in the animation)
	/// </para>
	/// </summary>
	public class AnimSprite : Sprite
	{
		/// <summary>
		/// The state of the animation
		/// </summary>
		public enum AnimState
		{
			/// Stopped, animation is no longer updated
			STOPPED,
			/// Playing, animation is updated normally
			PLAYING
		}

		/// <summary>
		/// What to do at the end of an animation
		///
		/// LOOP_AT_END: Reset the animation and keep playing it
		/// STOP_AT_END: Stop the animation, but stay visible
		/// STOP_AND_HIDE: Hide the animation and stop it
		/// </summary>
		public enum EndAnimBehaviour
		{
			/// Reset the animation and keep playing it
			LOOP_AT_END,
			/// Stop the animation, but stay visible
			STOP_AT_END,
			/// Hide the animation and stop it
			STOP_AND_HIDE,

			/// The number of behaviours
			NUM_BEHAVIOURS

		}

		/// <summary>
		/// The package type name for parsed objects
		/// </summary>
#pragma warning disable
		internal const string PARSEDPACKAGENAME = "AnimSprite";

		/// <summary>
		/// The current fps of the animation
		/// Positive: Forward playback
		/// Negative: Reverse playback
		/// </summary>
		private double _AnimFps = 24;
		/// <summary>
		/// The current frame
		/// </summary>
		private double _CurrentFrame = 0;
		/// <summary>
		/// The current state of the animation
		/// </summary>
		private AnimState _AnimState = AnimState.STOPPED;
		/// <summary>
		/// All the frame actions to perform
		/// </summary>
		private List<FrameAction> _FrameActions = new List<FrameAction>();

		/// <summary>
		/// All the actions to take at the end of the animation
		/// </summary>
		private List<FrameAction> _EndActions = new List<FrameAction>(); 

		/// <summary>
		/// The currently displayed frame
		/// </summary>
		private Texture _CurrentFrameTexture;

		/// <summary>
		/// The lower bound for animation frames
		/// </summary>
		private short _LowerFrameBound = 0;
		/// <summary>
		/// Upper bound for animation frames
		/// </summary>
		private short _UpperFrameBound = 0;

		/// <summary>
		/// Behaviour to use when the animation is complete
		/// </summary>
		private EndAnimBehaviour _EndAnimBehaviour = EndAnimBehaviour.LOOP_AT_END;

		/// <summary>
		/// Array of frames
		/// </summary>
		private Texture[] _Frames;
#pragma warning restore

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="texturePackName">The prefix for the desired texture frames to use.</param>
		/// <param name="frames">The number of frames to be loaded.</param>
		/// <param name="format"></param>
		/// <param name="formatStartFrame"></param>
		public AnimSprite(string texturePackName, int frames, string format = "{0}", int formatStartFrame = 0) : base(false)
		{
			// SetTexturePack also resets the frame bounds and the current frame, and clears frame
			// actions.
			SetTexturePack(texturePackName, frames, format, formatStartFrame);
			Playing = false;
			Fps = 24;

			UpdateResume();
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="zOffset">Custom Z offset</param>
		/// <param name="frames">The number of frames to be loaded.</param>
		public AnimSprite(int zOffset, Texture[] frames) : base(false)
		{
			Z = zOffset;

			SetCustomFrames(frames);
			Playing = false;
			Fps = 24;

			UpdateResume();
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="package">The parsed package from the layout</param>
		public AnimSprite(ParsedPackage package) : base(package)
		{
			// A frameCount of -1 means no texture pack was given; an upperFrameBound of -1 keeps
			// the bound taken from the frames.
			string tp = "";
			int frameCount = -1;
			string frameFormat = "";
			int frameFormatOffset = -1;
			var currentFrame = 0;
			short lowerFrameBound = 0;
			short upperFrameBound = -1;

			// Action Phase
			foreach (var item in package.Values)
			{
				switch (item.Item1)
				{
					case "TP":
						tp = (string)item.Item2;
						break;
					case "TPFCount":
						frameCount = (int)item.Item2;
						break;
					case "TPFormat":
						frameFormat = (string)item.Item2;
						break;
					case "TPFormatStart":
						frameFormatOffset = (int) item.Item2;
						break;
					case "FList":
						// Frames from FList are applied during the loop, so a TP entry, which is
						// applied after the loop, replaces them.
						SetCustomFrames(((List<string>)item.Item2).Select(a => TextureManager.GetTexture(a)).ToArray());
						break;
					case "Playing":
						Playing = (bool)item.Item2;
						break;
					case "EBehaviour":
						// The layout stores the behaviour as a short; it is cast back to the enum
						// here.
						EndBehaviour = (EndAnimBehaviour)((short)item.Item2);
						break;
					case "FPS":
						// Written to the field directly, so the Fps property setter is not used.
						_AnimFps = (double)item.Item2;
						break;
					case "CFrame":
						currentFrame = (int)item.Item2;
						break;
					case "FBL":
						lowerFrameBound = (short)item.Item2;
						break;
					case "FBU":
						upperFrameBound = (short)item.Item2;
						break;
				}
			}

			if (frameCount != -1)
			{
				SetTexturePack(tp, frameCount, frameFormat, frameFormatOffset);
			}

			// Set the current animation
			if (_Frames != null)
			{
				// Set after the frames exist so the value is clamped to their bounds.
				CurrentFrame = currentFrame;
				// The bounds are written to the fields directly, so the range checks of the bound
				// setters do not apply here.
				_LowerFrameBound = lowerFrameBound;
				if (upperFrameBound > -1)
				{
					_UpperFrameBound = upperFrameBound;
				}
			}

			// If the fps is 0 then the default rate is 24 fps
			if (Fps == 0)
			{
				// A layout fps of 0 falls back to 24, which keeps IsUpdatePaused from reporting
				// paused.
				Fps = 24;
			}

			// Packaged sprites register for updates here; the other constructors call UpdateResume
			// instead.
			UpdateService.RegisterUpdateableObject(this);
		}

		/// <summary>
		/// Function to return a parsed package from a pack of XML
		/// </summary>
		/// <param name="node">The node containing the package</param>
		/// <returns>A ParsedPackage with all the data from the XML</returns>
		public static new ParsedPackage XMLToParsedPackage(XElement node)
		{
			ParsedPackage temp = Sprite.XMLToParsedPackage(node);
			List<Tuple<string, object>> values = new List<Tuple<string, object>>();
			
			foreach (XElement ele in node.Elements())
			{
				// Element names are matched case-insensitively; unknown elements are ignored.
				switch (ele.Name.ToString().ToLowerInvariant())
				{
					case "texturepack":
						values.Add(new Tuple<string, object>("TP", ParsedObject.GetAttribute("PackName", ele, PARSEDPACKAGENAME)));
						// NumFrames is required because the frame count decides how many textures
						// are loaded.
						if (!ParsedObject.AttributeExists(ele, "NumFrames"))
						{
							throw new BadLayoutXML("NumFrames needs to be defined for TexturePack in AnimSprite");
						}
						values.Add(new Tuple<string, object>("TPFCount", int.Parse(ParsedObject.GetAttribute("NumFrames", ele, PARSEDPACKAGENAME))));
						// Without a Format, frames are named by their bare number, e.g.
						// "Hero/0.png".
						values.Add(new Tuple<string, object>("TPFormat", ele.Attribute("Format")==null? "{0}" : ele.Attribute("Format").Value));
						values.Add(new Tuple<string, object>("TPFormatStart", ele.Attribute("FormatStartFrame") == null ? 0 : Int32.Parse(ele.Attribute("FormatStartFrame").Value)));
						break;
					case "framelist":
						if (!ele.Elements().Any())
						{
							throw new BadLayoutXML("No frames have been defined");
						}
						// Each child element's text is one texture name, in playback order.
						List<string> txList = ele.Elements().ToList().Select(t => t.Value).ToList();
						values.Add(new Tuple<string, object>("FList", txList));
						break;
					case "isplaying":
						values.Add(new Tuple<string, object>("Playing", bool.Parse(ele.Value)));
						break;
					case "endbehaviour":						
						// Stored as a short; the constructor casts it back to EndAnimBehaviour.
						values.Add(new Tuple<string, object>("EBehaviour", (short) (EndAnimBehaviour) Enum.Parse(typeof (EndAnimBehaviour), ele.Value)));
						break;
					case "fps":
						// Invariant culture, so "12.5" parses the same whatever the machine's
						// locale.
						values.Add(new Tuple<string, object>("FPS", double.Parse(ele.Value, CultureInfo.InvariantCulture.NumberFormat)));
						break;
					case "currentframe":
						values.Add(new Tuple<string, object>("CFrame", int.Parse(ele.Value)));
						break;
					case "framebounds":
						if (!ele.Attributes().Any())
						{
							throw new BadLayoutXML("FrameBounds needs LowerBound and UpperBound attributes");
						}
						values.Add(new Tuple<string, object>("FBL", short.Parse(ele.Attribute("LowerBound").Value)));
						values.Add(new Tuple<string, object>("FBU", short.Parse(ele.Attribute("UpperBound").Value)));
						break;
				}
			}

			// The package type is overwritten to this class's name, and these values follow the
			// ones Sprite parsed.
			temp.Type = PARSEDPACKAGENAME;
			temp.Values.AddRange(values);

			return temp;
		}

		// Public; API related methods

		/// <summary>
		/// Blank Constructor for ParsedPackages; Prevents Compiler from yelling at me
		/// </summary>
		[Preserve]
		public AnimSprite() : base(false)
		{
			this.UpdateResume();
		}

		/// <summary>
		/// Get the current texture of the animation.
		/// </summary>
		public override Texture Texture
		{
			get { return _CurrentFrameTexture; }
		}

		/// <summary>
		/// The rate at which the animation progress (in fps)
		/// If the value is negative, then the animation plays in reverse
		/// </summary>
		public virtual double Fps
		{
			get { return _AnimFps; }
			set { _AnimFps = value; }
		}

		/// <summary>
		/// Custom frames for the animation sprite
		/// </summary>
		public virtual Texture[] Frames
		{
			set { SetCustomFrames(value); }
		}

		/// <summary>
		/// The first frame to loop animation from.
		/// </summary>
		public virtual short LowerFrameBound
		{
			get { return _LowerFrameBound; }
			set
			{
				if (value < 0)
				{
					throw new ArgumentOutOfRangeException("value", "LowerFrameBound needs to be greater than 0");
				}
				if(_Frames != null && value >= _Frames.Length)
				{
					throw new ArgumentOutOfRangeException("value", "LowerFrameBound needs to be smaller than the number of frames");
				}

				_LowerFrameBound = value;
				// The current frame is pulled up into the new range.
				if(_CurrentFrame < _LowerFrameBound)
				{
					_CurrentFrame = _LowerFrameBound;
				}
			}
		}

		/// <summary>
		/// The last frame to loop animation to.
		/// </summary>
		public virtual short UpperFrameBound
		{
			get { return _UpperFrameBound; }
			set
			{
				if (value < 0)
				{
					throw new ArgumentOutOfRangeException("value", "UpperFrameBound needs to be greater than 0");
				}
				if (_Frames != null && value >= _Frames.Length)
				{
					throw new ArgumentOutOfRangeException("value", "UpperFrameBound needs to be smaller than the number of frames");
				}

				_UpperFrameBound = value;
				// The current frame is pulled down into the new range.
				if (_CurrentFrame > _UpperFrameBound)
				{
					_CurrentFrame = _UpperFrameBound;
				}
			}
		}

		/// <summary>
		/// What to do at the end of the animation loop.
		/// </summary>
		public virtual EndAnimBehaviour EndBehaviour
		{
			get { return _EndAnimBehaviour; }
			set { _EndAnimBehaviour = value; }
		}

		/// <summary>
		/// Get or set whether the animation is playing.
		/// </summary>
		public virtual bool Playing
		{
			get { return _AnimState == AnimState.PLAYING; }
			set { _AnimState = value ? AnimState.PLAYING : AnimState.STOPPED; }
		}

		/// <summary>
		/// Get or set the current frame of the animation.
		/// </summary>
		public virtual double CurrentFrame
		{
			get { return _CurrentFrame; }
			set { SetCurrentFrame(value); }
		}

		/// <summary>
		/// Updates the animation frames looping through them or stopping the animation.
		/// Also performs FrameActions on the needed frames
		/// </summary>
		/// <param name="timeSinceLastUpdate"><see cref="GameLogic.GameObject.Update" /></param>
		public override void Update(TimeSpan timeSinceLastUpdate)
		{
			if (IsDisposed())
			{
				return;
			}

			if (_AnimState == AnimState.PLAYING)
			{
				int oldFrame = (int)_CurrentFrame;
				bool animeFinished = false;

				// Frames advance fractionally; at 24 fps, 0.1 s adds 2.4 frames, and a negative
				// fps moves backwards.
				_CurrentFrame += _AnimFps * timeSinceLastUpdate.TotalSeconds;

				switch (_EndAnimBehaviour)
				{
					case EndAnimBehaviour.LOOP_AT_END:
						//Loop the current frame back the beginning (+1 needed so the full animation runs)
						if (_CurrentFrame > (_UpperFrameBound + 1))
						{
							animeFinished = true;
							while (_CurrentFrame > (_UpperFrameBound + 1))
							{
								_CurrentFrame -= ((_UpperFrameBound + 1) - _LowerFrameBound);
							}
						}

						// If play is going backwards then loop back around the other way
						if (_CurrentFrame < _LowerFrameBound)
						{
							// Bounds 2..5 again: 1.5 wraps up to 5.5, which shows as frame 5.
							animeFinished = true;
							while (_CurrentFrame < _LowerFrameBound)
							{
								_CurrentFrame += ((_UpperFrameBound + 1) - _LowerFrameBound);
							}
						}
						break;
					case EndAnimBehaviour.STOP_AND_HIDE:
						//Fall through to STOP_AT_END as they have the same main functionality
					case EndAnimBehaviour.STOP_AT_END:
						//Stop the animation at the end, last frame should be display (If exists, else the animation will hide if STOP_AND_HIDE)
						if (_CurrentFrame < _LowerFrameBound || _CurrentFrame > _UpperFrameBound)
						{
							// Stops at the bound that was crossed; the clamp below then shows the
							// first or last frame.
							Playing = false;
							animeFinished = true;

							if (_EndAnimBehaviour == EndAnimBehaviour.STOP_AND_HIDE)
							{
								Visible = false;
							}
						}
						break;
				}

				//Clamp should be last to make sure that the number is in range for frame actions below, as well as assuring that the frame is never out of bounds
				int currentFrame = (int)UsefulThings.Clamp(_CurrentFrame, _LowerFrameBound, _UpperFrameBound);

				//Do Frame Actions
				if (oldFrame != currentFrame)
				{
					// Walks the frames strictly between the old and new frame in the playing
					// direction, wrapping inside the bounds, so skipped frames still fire their
					// actions. Forward, 3 to 6 fires 4 and 5; with bounds 0..9, 8 to 1 fires 9 and
					// 0. The new frame's own actions fire in SetFrame.
					int prevFrame = (Fps > 0) ? oldFrame + 1 : oldFrame - 1;
					if (prevFrame > _UpperFrameBound) prevFrame = _LowerFrameBound;
					if (prevFrame < _LowerFrameBound) prevFrame = _UpperFrameBound;
					// Ends because prevFrame cycles within the bounds and currentFrame was clamped
					// into them.
					while (prevFrame != currentFrame)
					{
						// Iterates a snapshot so actions can be removed from _FrameActions while
						// it runs.
						foreach (var frameAction in _FrameActions.Where(a => a.Frame == prevFrame).ToList())
						{
							frameAction.OnFrameAction(this);
							if (frameAction.ShouldRemove)
							{
								_FrameActions.Remove(frameAction);
							}
						}

						// Move either up or down a frame, to make sure that actions are performed
						if (Fps > 0) prevFrame++; else prevFrame--;
						if (prevFrame > _UpperFrameBound) prevFrame = _LowerFrameBound;
						if (prevFrame < _LowerFrameBound) prevFrame = _UpperFrameBound;
					}

					SetFrame(currentFrame);
				}

				if (animeFinished)
				{
					// End actions run after the frame change and its frame actions; the snapshot
					// allows removal during the loop.
					foreach (var frameAction in _EndActions.ToList())
					{
						frameAction.OnFrameAction(this);
						if (frameAction.ShouldRemove)
						{
							_EndActions.Remove(frameAction);
						}
					}
				}
			}

			base.Update(timeSinceLastUpdate);
		}

		/// <summary>
		/// Add an action to take when an animation gets to a full frame.
		/// </summary>
		/// <param name="frame">Frame to perform the action on</param>
		/// <param name="action">Action to perform</param>
		/// <param name="shouldRemove">Should the action be removed when performed?</param>
		public void AddFrameAction(int frame, Action<AnimSprite> action, bool shouldRemove)
		{
			// _Frames must already be set; the check is against all frames, not the current
			// bounds.
			if (frame < 0 || frame >= _Frames.Length)
			{
				throw new ArgumentOutOfRangeException("frame", "The given frame for the frame action is invalid!");
			}
			_FrameActions.Add(new FrameAction(frame, action, shouldRemove));
		}

		/// <summary>
		/// Add an action to take when the animation reached the upper frame bound
		/// </summary>
		/// <param name="action">Action to perform</param>
		/// <param name="shouldRemove">Should the action be removed when performed?</param>
		public void AddEndAction(Action<AnimSprite> action, bool shouldRemove)
		{
			// The stored frame is not consulted when end actions run; they fire whenever the
			// animation wraps or stops at a bound.
			_EndActions.Add(new FrameAction(_UpperFrameBound, action, shouldRemove));
		}

		/// <summary>
		/// Remove frame actions at a particular frame.
		/// </summary>
		/// <param name="frame">Frame to remove frame actions from</param>
		public void RemoveFrameActions(int frame)
		{
			// Actions are disposed first, then removed from the list.
			foreach (var frameAction in _FrameActions.Where(s => s.Frame == frame))
			{
				frameAction.Dispose();
			}
			_FrameActions.RemoveAll(s => s.Frame == frame);
		}

		/// <summary>
		/// Remove all the stored frame actions.
		/// </summary>
		public void RemoveAllFrameActions()
		{
			foreach (var frameAction in _FrameActions)
			{
				frameAction.Dispose();
			}
			_FrameActions.Clear();
		}

		/// <summary>
		/// Remove all the stored end actions.
		/// </summary>
		public void RemoveEndActions()
		{
			foreach (var frameAction in _EndActions)
			{
				frameAction.Dispose();
			}
			_EndActions.Clear();
		}

		/// <summary>
		/// Anims fps should never be 0 so pause the update when the animation should be stopped
		/// </summary>
		/// <returns>True, if the animation is stopped (Fps = 0)</returns>
		public override bool IsUpdatePaused()
		{
			// Any fps whose magnitude is below this tiny threshold, including 0 and -0, counts as
			// paused.
			return Math.Abs(_AnimFps) < 1.17549435E-38f;
		}

		/// <summary>
		/// Set the contents for the spritesheet
		/// </summary>
		/// <param name="texturePackName">Name prefix for each frame of the animation.</param>
		/// <param name="frames">The number of frames to load.</param>
		/// <param name="format">Naming convention for the individual .png files, (not including extension)</param>
		/// <param name="formatFrameOffset">Offset for frame names</param>
		public virtual void SetTexturePack(string texturePackName, int frames, string format = "{0}", int formatFrameOffset = 0)
		{
			// The format must hold a "{0" placeholder; "{0:D3}" with an offset of 1 names the
			// first frame "Hero/001.png".
			if (!format.Contains("{0"))
			{
				throw new ArgumentException("Format string must contain {0", "format");
			}
			_Frames = new Texture[frames];
			_LowerFrameBound = 0;

			//Start loading each frame
			for (int i = 0; i < frames; i++)
			{
				_Frames[i] = TextureManager.GetTexture(texturePackName + "/" + string.Format(format, i+formatFrameOffset) + ".png");
			}
			// frames must be at least 1, as frame 0 is read as the starting texture.
			_UpperFrameBound = (short)(frames - 1);

			_CurrentFrameTexture = _Frames[0];
			_CurrentFrame = 0;

			base.Texture = _CurrentFrameTexture;
			// Old frame actions are cleared because their frame indices may not exist in the new
			// pack.
			RemoveAllFrameActions();
		}

		/// <summary>
		/// Set the sprite's texture to an individual frame.
		/// </summary>
		/// <param name="newFrame">New frame to display.</param>
		protected virtual void SetFrame(int newFrame)
		{
			if (IsDisposed())
			{
				return;
			}
			// Out-of-range frames are ignored, leaving the current texture in place.
			if (newFrame < 0 || newFrame >= _Frames.Length)
			{
				return;
			}

			_CurrentFrameTexture = _Frames[newFrame];
			base.Texture = _CurrentFrameTexture;

			// The new frame's actions fire on every call, including from the CurrentFrame setter
			// and SetCustomFrames.
			foreach (var frameAction in _FrameActions.Where(a => a.Frame == newFrame).ToList())
			{
				frameAction.OnFrameAction(this);
				if (frameAction.ShouldRemove)
				{
					_FrameActions.Remove(frameAction);
				}
			}
		}

		/// <summary>
		/// Set custom frames and bounds
		/// </summary>
		/// <param name="customFrames"></param>
		protected virtual void SetCustomFrames(Texture[] customFrames)
		{
			_Frames = customFrames;
			// The bounds are set before SetCurrentFrame so the clamp uses the new range.
			SetAnimationFrameBounds(0, (short)(customFrames.Length - 1));
			SetCurrentFrame(_CurrentFrame);
			// Runs after SetCurrentFrame, so actions on the resulting frame fire once before being
			// cleared.
			RemoveAllFrameActions();
		}

		/// <summary>
		/// Set the current frame of the animtion.
		/// </summary>
		/// <param name="frame">Frame to set to.</param>
		protected virtual void SetCurrentFrame(double frame)
		{
			// The clamp is for SetAnimationFrameBounds() because the frame might be out of bounds due to the new bounds
			_CurrentFrame = UsefulThings.Clamp(frame, LowerFrameBound, UpperFrameBound);
			// The fractional frame is truncated for display; 3.7 shows frame 3.
			SetFrame((int)_CurrentFrame);
		}

		/// <summary>
		/// Set the frame bounds
		/// </summary>
		/// <param name="lowerFrameBound">The first frame to loop to</param>
		/// <param name="upperFrameBound">The last frame before looping</param>
		public virtual void SetAnimationFrameBounds(short lowerFrameBound, short upperFrameBound)
		{
			// No range checks here, unlike the LowerFrameBound and UpperFrameBound setters.
			_LowerFrameBound = lowerFrameBound;
			_UpperFrameBound = upperFrameBound;
		}

		/// <summary>
		/// <b>Do not use this function, it is invalid on this class</b>. 
		/// Use SetTexturePack() instead.
		/// </summary>
		/// <param name="texture"><see cref="Sprite.SetTexture"/></param>
		public override void SetTexture(string texture)
		{
			throw new Exception("This method is not valid on the AnimSprite class, use SetTexturePack instead");
		}

		/// <summary>
		/// Restart the animatiom from the beginning.
		/// </summary>
		public virtual void Restart()
		{
			// Reverse playback restarts from the upper bound.
			_CurrentFrame = _AnimFps < 0 ? _UpperFrameBound : _LowerFrameBound;
			_AnimState = AnimState.PLAYING;
			// Swaps the texture without SetFrame, so no frame actions fire on restart.
			if (_Frames != null && !IsDisposed())
				base.Texture = _CurrentFrameTexture = _Frames[(int)_CurrentFrame];
		}



		/// <summary>
		/// Dispose of the sprite
		/// </summary>
		public override void Dispose()
		{
			//Clear the frame references
			for (var i = 0; _Frames != null && i < _Frames.Length; i++)
			{
				// Only this sprite's array is cleared; PostCopyActions gives copies their own
				// array so this does not blank them.
				_Frames[i] = null;
			}
			//now clean up the overall texture;
			_CurrentFrameTexture = null;
			foreach (var frameAction in _FrameActions)
			{
				frameAction.Dispose();
			}
			_FrameActions.Clear();

			foreach (var frameAction in _EndActions)
			{
				frameAction.Dispose();
			}
			_EndActions.Clear();

			// The base is disposed last, after this class's references are dropped.
			base.Dispose();
		}

		/// <inheritdoc/>
		protected override void PostCopyActions()
		{
			// Copy all the textures into a new array
			Texture[] newArr = new Texture[_Frames.Length];
			// A separate array so disposing one copy, which nulls its entries, leaves the other's
			// frames intact.
			for (var i = 0; i < _Frames.Length; i++)
			{
				newArr[i] = _Frames[i];
			}
			_Frames = newArr;

			// Update the graphics register
			if (_RegisteredWithGraphicsManager)
			{
				// The copy must be registered under its own identity with the graphics manager.
				GraphicsManager.UnRegisterSprite(this);
			}
			GraphicsManager.RegisterSprite(this);
			_RegisteredWithGraphicsManager = true;

			// Copy the end actions
			List<FrameAction> copy = _EndActions.ToList();
			// The lists are new, but the FrameAction objects in them are shared with the original.
			_EndActions = new List<FrameAction>(copy);

			// Copy frame actions
			copy = _FrameActions.ToList();
			_FrameActions = new List<FrameAction>(copy);
		}
	}
}
