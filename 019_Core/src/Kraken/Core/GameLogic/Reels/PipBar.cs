using System.Collections.Generic;
using System.Linq;
using OpenTK;
using Kraken.Core.GameLogic.Reels.Pips;
using Kraken.Core.Interfaces;
using Kraken.Core.Layout;

namespace Kraken.Core.GameLogic.Reels
{
	/// <summary>
	/// A bar containing pips that light up when certain events happen
	/// </summary>
	public class PipBar:GameObject, IAlphable
	{
		/// <summary>
		/// The total height container of this pip bar
		/// </summary>
		protected float _Height;

		/// <summary>
		/// The optional container that this pip bar is attached to.
		/// </summary>
		protected Container _LayoutContainer;

		/// <summary>
		/// The height of an individual pip
		/// </summary>
		protected float _PipHeight;

		/// <summary>
		/// A cached collection of highlighted pips.
		/// </summary>
		protected readonly List<Pip> _HighlightedPips = new List<Pip>();
		
		/// <summary>
		/// The list of pips this pipbar should render
		/// </summary>
		protected readonly Dictionary<int,Pip> _Pips = new Dictionary<int, Pip>();

		/// <summary>
		/// The alpha of this pip bar. Setting this will set the alpha value of all pips on this pip bar.
		/// If an individual value is requested the last value set is returned.
		/// </summary>
		protected float _Alpha = 1.0f;

		/// <summary>
		/// Creates a new pip bar using the predefined x y values
		/// </summary>
		/// <param name="x">The X coord of this pip bar</param>
		/// <param name="y">The Y coord of this pip bar</param>
		/// <param name="height">The height of the overall pip bar</param>
		/// <param name="pipHeight">The height of a pip to uniformly arrange pips</param>
		/// <param name="name">An optional name to identify this Object Instance when debugging.</param>
		public PipBar(float x, float y, float height, float pipHeight, string name = null) : base(name, true, false)
		{
			lock (this)
			{
				_Height = height;
				X = x;
				Y = y;
				_PipHeight = pipHeight;
			}
		}

		/// <summary>
		/// Create a pip bar using a pre-defined layout container
		/// </summary>
		/// <param name="layoutContainer">The layout container to use</param>
		/// <param name="pipHeight">The height of a pip to uniformly arrange pips</param>
		/// <param name="name">The name of this pipbar. Optional, used for debugging purposes</param>
		public PipBar(Container layoutContainer, float pipHeight, string name = null):base(name,true,false)
		{
			lock (this)
			{
				_Height = layoutContainer.Height;
				X = layoutContainer.TopLeftAnchor.X;
				Y = layoutContainer.TopLeftAnchor.Y;
				// Registering as a dependent makes anchor moves reach LayoutPositionUpdate, which
				// keeps position and height in step with the container.
				layoutContainer.TopLeftAnchor.AddDependent(this);

				_PipHeight = pipHeight;
				_LayoutContainer = layoutContainer;
			}
		}

		/// <summary>
		/// The alpha of this pip bar. Setting this will set the alpha value of all pips on this pip bar.
		/// If an individual value is requested the last value set is returned.
		/// </summary>
		public virtual float Alpha
		{
			get { return _Alpha; }
			set
			{
				_Alpha = value;
				// Only pips already on the bar get the value. Pips added later keep their own
				// alpha.
				foreach (Pip pip in _Pips.Values)
					pip.Alpha = value;
			}
		}

		/// <summary>
		/// A array of pips attached to this pip bar
		/// </summary>
		public Dictionary<int,Pip> Pips => _Pips;

		/// <summary>
		/// Called to update any scene logic for this object.
		/// </summary>
		/// <param name="timeSinceLastUpdate"></param>
		public override void Update(System.TimeSpan timeSinceLastUpdate)
		{
			//The pipbar has no update logic.
		}

		/// <summary>
		/// Called whenever the anchor controlling this object has moved. Sets the scene object to the new position from the anchor.
		/// </summary>
		/// <param name="anchor">The anchor that was moved. Contains the new position of this object.</param>
		public override void LayoutPositionUpdate(Anchor anchor)
		{
			lock (this)
			{
				base.LayoutPositionUpdate(anchor);
				// Only a container-bound bar takes its position and height from the layout. A bar
				// built from raw coordinates keeps its fixed values but still re-spreads its pips.
				if (_LayoutContainer != null)
				{
					SetPosition(anchor.X, anchor.Y);
					_Height = _LayoutContainer.Height;
				}

				// Pips are re-spread because the height may just have changed.
				AutoPositionPips();
			}
		}

		/// <summary>
		/// Get a pip from its unique ID
		/// </summary>
		/// <param name="id">The ID of the pip to get</param>
		/// <returns>The pip, Null if no pip has the ID passed</returns>
		public virtual Pip GetPip(int id)
		{
			lock (this)
			{
				// An unknown id gives null rather than throwing.
				return _Pips.ContainsKey(id) ? _Pips[id] : null;
			}
		}

		/// <summary>
		/// Add a pip to this pip bar
		/// </summary>
		/// <param name="id">The Unique ID of this pip</param>
		/// <param name="pip">The pip to add</param>
		public virtual void AddPip(int id, Pip pip)
		{
			lock (this)
			{
				// Dictionary.Add throws ArgumentException on a duplicate id. The new pip is not
				// positioned until AutoPositionPips runs, and it does not take the bar's alpha or
				// visibility.
				_Pips.Add(id,pip);
			}
		}

		/// <summary>
		/// Force a uniform arrangement of pips based upon the height of this pip bar and the height of the pips themselves
		/// </summary>
		public virtual void AutoPositionPips()
		{
			lock (this)
			{
				// The first pip sits at Y and the last sits flush with the bottom. With height
				// 100, pipHeight 20 and 5 pips, segExtent is 0.25, giving offsets 0, 20, 40, 60,
				// 80. With one pip, segExtent is 0 and the pip sits at Y; with none, the loop does
				// nothing.
				float segExtent = _Pips.Count > 1 ? 1.0f / (_Pips.Count - 1) : 0f;
				// Placement follows the dictionary's enumeration order, not the numeric ids.
				Pip[] pipArray = _Pips.Values.ToArray();
				for (int q = 0; q < _Pips.Count; q++)
				{
					pipArray[q].SetPosition(X, Y + ((_Height - _PipHeight) * (q*segExtent)));
				}
			}
		}

		/// <summary>
		/// Highlight the pips with the ids passed
		/// </summary>
		/// <param name="highlightedPips">The array of ids of all the pips to highlight</param>
		public virtual void HighlightPips(List<int> highlightedPips)
		{
			lock (this)
			{
				foreach (KeyValuePair<int, Pip> pair in _Pips)
				{
					// Every pip not listed is dimmed. Listed pips are recorded so
					// ResetPipHighlights can undo them. Calling again before a reset records a pip
					// twice, so HighlightStop then runs twice for it.
					if (!highlightedPips.Contains(pair.Key)) pair.Value.DimStart();
					else
					{
						pair.Value.HighlightStart();
						_HighlightedPips.Add(pair.Value);
					}
				}
			}
		}

		/// <summary>
		/// Highlight the pips with the ids passed
		/// </summary>
		/// <param name="highlightedPips">The list of pips to highlight</param>
		public virtual void HighlightPips(List<Pip> highlightedPips)
		{
			// A null list leaves every pip unchanged.
			if (highlightedPips == null) return;

			lock (this)
			{
				foreach (KeyValuePair<int, Pip> pair in _Pips)
				{
					// Pips in the list that are not on this bar are ignored.
					if (!highlightedPips.Contains(pair.Value)) pair.Value.DimStart();
					else
					{
						pair.Value.HighlightStart();
						_HighlightedPips.Add(pair.Value);
					}
				}
			}
		}

		/// <summary>
		/// Undo the effects of <see cref="HighlightPips(List{int})"/> and <see cref="HighlightPips(List{Pip})"/>
		/// </summary>
		public virtual void ResetPipHighlights()
		{
			lock (this)
			{
				// Every pip not recorded as highlighted gets DimStop, even if it was never dimmed.
				foreach (KeyValuePair<int, Pip> pair in _Pips.Where(kvp => !_HighlightedPips.Contains(kvp.Value)))
					pair.Value.DimStop();

				foreach (Pip pip in _HighlightedPips)
					pip.HighlightStop();
				_HighlightedPips.Clear();
			}
		}
		
		/// <summary>
		/// Should this scene object be drawn by its parent scene.
		/// </summary>
		public override bool Visible
		{
			get { return base.Visible; }
			set
			{
				foreach (Pip pip in _Pips.Values)
					pip.Visible = value;

				base.Visible = value;
			}
		}

		/// <summary>
		/// Get the pipbar container. This is optional.
		/// </summary>
		/// <returns>The container, null if not bound to a container</returns>
		public Container GetContainer()
		{
			return _LayoutContainer;
		}

		/// <summary>
		/// Dispose of this Scene Object, destroying anything tied to it including any layout anchor listeners.
		/// </summary>
		public override void Dispose()
		{
			base.Dispose();
			// Clearing afterwards stops later Alpha or Visible changes from reaching disposed
			// pips.
			foreach (Pip pip in _Pips.Values)
				pip.Dispose();
			_Pips.Clear();
		}
	}
}
