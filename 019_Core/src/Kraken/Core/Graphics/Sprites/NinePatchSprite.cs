/*
 * Draws a texture as a nine-patch: the texture is cut into a 3×3 grid, and the four corners keep
 * their pixel size while the edges and centre stretch to fill a layout Container. When the
 * scalable area or texture changes, UpdateOriginalPolys rebuilds the nine NinePatchPart UV
 * rectangles. When the container, scale or position changes, setters raise the buffered flags, and
 * UpdateSprite later lays out the part sizes and offsets and rebuilds the drawn polys. The
 * AppendToVBO_* methods then copy those polys into shared vertex, texture coordinate and colour
 * arrays, one quad per part.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Kraken.Core.Assets;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.ErrorManagement.Exceptions;
using Kraken.Core.GameLogic;
using Kraken.Core.Layout;
using OpenTK;
namespace Kraken.Core.Graphics.Sprites
{
	/// <summary>
	/// The sprite's position and size are the container's. The Scalable* fields mark where the
	/// stretchable middle band starts and ends in texture pixels, with right and bottom measured
	/// from the left and top edges.
	/// </summary>
	public class NinePatchSprite : Sprite
	{
		/// <summary>
		/// Type tag written into ParsedPackage.Type by XMLToParsedPackage.
		/// </summary>
		internal const string PARSEDPACKAGENAME = "NinePatchSprite";

		/// <summary>
		/// When true, scale is pushed onto the container so the patch resizes with fixed-size
		/// corners; when false, each part is scaled as a whole.
		/// </summary>
		public bool ScaleLocked { get; set; }

		/// <summary>
		/// Holds position, size, alignment and container scale; the sprite anchors to its top-left
		/// corner.
		/// </summary>
		private readonly Container _SpriteContainer;
		/// <summary>
		/// Rebuilt by every UpdateSprite that does work; order matches _Parts, so index 0 is
		/// top-left and 8 is bottom-right.
		/// </summary>
		private readonly List<Poly> _DrawnPolys = new List<Poly>();
		/// <summary>
		/// Row-major slices: 0-2 top row, 3-5 middle row, 6-8 bottom row.
		/// </summary>
		private readonly NinePatchPart[] _Parts  = new NinePatchPart[9];

		/// <summary>
		/// Top-left of the first drawn poly, cached for culling and TopLeft.
		/// </summary>
		private Vector2 _DrawnTl;
		private Colour _SpriteColour = Colour.White;
		private Texture _OriginalTexture;
		private int _ScalableBottom;
		private int _ScalableLeft;
		private int _ScalableRight;
		private int _ScalableTop;

		/// <summary>
		/// True only when this sprite made its own container, so Dispose knows whether it owns it.
		/// </summary>
		private readonly bool _ContainerCreated;
		/// <summary>
		/// Set when container size, scale or layout changes; tells UpdateSprite to recompute the
		/// part sizes and offsets, not just the polys.
		/// </summary>
		private bool _ContainerChanged;

		/// <summary>
		/// When container is null, a fresh container sized to the texture at (0,0) is created and
		/// owned.
		/// </summary>
		public NinePatchSprite(int z, Texture texture, Container container, int scalableLeft, int scalableRight, int scalableTop, int scalableBottom) : base(false)
		{
			Z = z;
			
			ScaleLocked = true;
			_OriginalTexture = texture;
			if (container != null)
			{
				_SpriteContainer = container;
				_ContainerCreated = false;
			}
			else
			{
				_ContainerCreated = true;
				_SpriteContainer = new Container("Container-" + Guid.NewGuid(), 0, 0, _OriginalTexture.Width, _OriginalTexture.Height);
			}
			_SpriteContainer = container ?? new Container("Container-" + Guid.NewGuid(), 0, 0, _OriginalTexture.Width, _OriginalTexture.Height);
			// Binds the sprite to the container's top-left anchor so layout moves reach it through
			// LayoutPositionUpdate.
			ParentAnchor = _SpriteContainer.TopLeftAnchor;
			// Builds the part UVs and marks the translation invalid, which lets the UpdateSprite
			// call below do its work.
			SetScalableArea(scalableLeft, scalableRight, scalableTop, scalableBottom);
			_ContainerChanged = true;
			UpdateSprite();
		}

		/// <summary>
		/// Reads settings from child elements at any depth. A missing scalable-area attribute or a
		/// bad number makes parsing throw, and a named container that does not exist throws
		/// BadLayoutXML.
		/// </summary>
		public NinePatchSprite(XElement node) : base(Sprite.XMLToParsedPackage(node))
		{
			ScaleLocked = true;
			// Unknown element names are ignored; "spritepackage" is matched only so it is skipped
			// on purpose.
			foreach (XElement element in node.Descendants())
			{
				switch (element.Name.ToString().ToLowerInvariant())
				{
					case "spritecontainer":
						_SpriteContainer = Container.GetContainerByName(element.Value);
						if (_SpriteContainer == null)
						   throw new BadLayoutXML("SpriteContainer could not be found - is the name incorrect?");
						ParentAnchor = _SpriteContainer.TopLeftAnchor;
						break;
					case "spritepackage":
						break;
					case "scalablearea":
						_ScalableLeft = int.Parse(element.Attribute("Left").Value);
						_ScalableRight = int.Parse(element.Attribute("Right").Value);
						_ScalableTop = int.Parse(element.Attribute("Top").Value);
						_ScalableBottom = int.Parse(element.Attribute("Bottom").Value);
						break;
					case "scalelocked":
						ScaleLocked = bool.Parse(element.Value);
						break;
				}
			}
			// With no named container, one is created at the base position with the texture's
			// size, and this sprite owns it.
			if (_SpriteContainer == null)
			{
				_SpriteContainer = new Container("Container-" + Guid.NewGuid(), _X, _Y, _OriginalTexture.Width, _OriginalTexture.Height);
				_ContainerCreated = true;
				ParentAnchor = _SpriteContainer.TopLeftAnchor;
			}
			_ContainerChanged = true;
			UpdateOriginalPolys();
			UpdateSprite();
		}

        /// <summary>
        /// Builds the sprite from the keyed values made by XMLToParsedPackage; the keys here must
        /// match the ones written there, and unknown keys are ignored.
        /// </summary>
        public NinePatchSprite(ParsedPackage package) : base(package, false)
        {
	        ScaleLocked = true;
	        foreach (Tuple<string, object> variable in package.Values)
	        {
		        switch (variable.Item1)
		        {
			        case "SContainer":
				        _SpriteContainer = Container.GetContainerByName((string) variable.Item2);
				        if (_SpriteContainer == null)
					        throw new BadLayoutXML("SpriteContainer could not be found - is the name incorrect?");
				        break;
					case "SALeft":
						_ScalableLeft = (int) variable.Item2;
						break;
			        case "SARight":
				        _ScalableRight = (int) variable.Item2;
				        break;
			        case "SATop":
				        _ScalableTop = (int) variable.Item2;
				        break;
			        case "SABottom":
				        _ScalableBottom = (int) variable.Item2;
				        break;
			        case "SLocked":
				        // A non-string value falls back to "true". A string that bool.TryParse
				        // rejects leaves res false, so ScaleLocked ends up false.
				        bool.TryParse(variable.Item2 as string ?? "true", out var res);
				        ScaleLocked = res;
				        break;
		        }
	        }
	        // Same fallback as the XML path: an owned container at the base position, sized to the
	        // texture.
	        if (_SpriteContainer == null)
	        {
		        _SpriteContainer = new Container("Container-" + Guid.NewGuid(), _X, _Y, _OriginalTexture.Width, _OriginalTexture.Height);
		        _ContainerCreated = true;
	        }
	        ParentAnchor = _SpriteContainer.TopLeftAnchor;
	        _ContainerChanged = true;
	        UpdateOriginalPolys();
			UpdateSprite();
        }

		/// <summary>
		/// Turns the direct child elements into tuples under the keys the ParsedPackage constructor
		/// reads. Numbers are parsed now, while the lock flag stays a raw string.
		/// </summary>
		public static ParsedPackage XMLToParsedPackage(XElement node)
		{
			var pack = Sprite.XMLToParsedPackage(node);
			var toAdd = new List<Tuple<string, object>>();
			foreach (XElement element in node.Elements())
			{
				switch (element.Name.ToString().ToLowerInvariant())
				{
					case "spritecontainer":
						toAdd.Add(new Tuple<string, object>("SContainer", element.Value));
						break;
					case "spritepackage":
						break;
					case "scalablearea":
						toAdd.Add(new Tuple<string, object>("SALeft", int.Parse(ParsedObject.GetAttribute("Left", element, PARSEDPACKAGENAME))));
						toAdd.Add(new Tuple<string, object>("SARight", int.Parse(ParsedObject.GetAttribute("Right", element, PARSEDPACKAGENAME))));
						toAdd.Add(new Tuple<string, object>("SATop", int.Parse(ParsedObject.GetAttribute("Top", element, PARSEDPACKAGENAME))));
						toAdd.Add(new Tuple<string, object>("SABottom", int.Parse(ParsedObject.GetAttribute("Bottom", element, PARSEDPACKAGENAME))));
						break;
					case "scalelocked":
						toAdd.Add(new Tuple<string, object>("SLocked", element.Value));
						break;
				}
			}
			// Re-tags the base sprite package so it is rebuilt as a nine-patch.
			pack.Type = PARSEDPACKAGENAME;
			pack.Values.AddRange(toAdd);
			return pack;
		}

		/// <summary>
		/// A container passed in or found by name belongs to someone else and is left alone.
		/// </summary>
		public override void Dispose()
		{
			base.Dispose();
			if (_ContainerCreated)
				_SpriteContainer.Dispose();
		}

		/// <summary>
		/// Moving changes only the translation, so part sizes are kept and only the polys are
		/// rebuilt.
		/// </summary>
		public override float X
		{
			get { return _SpriteContainer.X; }
			set
			{
				// Near-equal values are ignored, so setting the same position does not force a
				// rebuild.
				if (_SpriteContainer == null || !(Math.Abs(_SpriteContainer.X - value) > 1.1754944e-38f)) return;
				_SpriteContainer.X = value;
				_BufferedTranslateMatrixInvalid = true;
			}
		}

		public override float Y
		{
			get { return _SpriteContainer.Y; }
			set
			{
				if (_SpriteContainer == null || !(Math.Abs(_SpriteContainer.Y - value) > 1.1754944e-38f)) return;
				_SpriteContainer.Y = value; _BufferedTranslateMatrixInvalid = true;
			}
		}

		/// <summary>
		/// Resizing sets _ContainerChanged, so UpdateSprite redistributes the edge and centre
		/// sizes.
		/// </summary>
		public override float Width
		{
			get { return _SpriteContainer.Width; }
			set
			{
				if (!(Math.Abs(value - _SpriteContainer.Width) > 1.1754944e-38f)) return;
				_SpriteContainer.Width = value;
				_ContainerChanged = true;
				_BufferedTranslateMatrixInvalid = true;
				_BufferedScaleMatrixInvalid = true;
			}
		}

		public override float Height
		{
			get { return _SpriteContainer.Height; }
			set
			{
				if (!(Math.Abs(_SpriteContainer.Height - value) > 1.1754944e-38f)) return;
				_SpriteContainer.Height = value;
				_ContainerChanged = true;
				_BufferedTranslateMatrixInvalid = true;
				_BufferedScaleMatrixInvalid = true;
			}
		}

		/// <summary>
		/// Colour changes do not rebuild polys; AppendToVBO_C reads _SpriteColour directly, and
		/// only the skip-render check is refreshed.
		/// </summary>
		public override Colour Colour
		{
			get { return _SpriteColour; }
			set
			{
				if (_SpriteColour == value) return;
				_SpriteColour = value;
				CheckShouldDraw();
			}
		}

		/// <summary>
		/// Alpha is clamped to 0..1, which keeps the byte conversion in AppendToVBO_C within
		/// 0..255.
		/// </summary>
		public override float Alpha
		{
			get { return _SpriteColour.A; }
			set
			{
				_SpriteColour.A = UsefulThings.Clamp(value, 0f, 1f);
				CheckShouldDraw();
			}
		}

		/// <summary>
		/// Re-slices the new texture's UVs with the existing scalable area.
		/// </summary>
		public override Texture Texture
		{
			get { return _OriginalTexture; }
			set
			{
				_OriginalTexture = value;
				_BufferedTranslateMatrixInvalid = true;
				SetScalableArea(_ScalableLeft, _ScalableRight, _ScalableTop, _ScalableBottom);
			}
		}

		/// <summary>
		/// X is left, Y is right, Z is top and W is bottom; fractions are truncated to int.
		/// </summary>
		public virtual Vector4 ScalableArea
		{
			set { SetScalableArea((int) value.X, (int) value.Y, (int) value.Z, (int) value.W); }
		}

		/// <summary>
		/// Only rebuilds the UV slices and invalidates translation; the on-screen layout is redone
		/// on the next UpdateSprite.
		/// </summary>
		public void SetScalableArea(int left, int right, int top, int bottom)
		{
			_ScalableLeft = left;
			_ScalableRight = right;
			_ScalableTop = top;
			_ScalableBottom = bottom;
			UpdateOriginalPolys();
		}

		/// <summary>
		/// Cuts the texture's UV rectangle into nine slices whose sizes follow the scalable pixel
		/// bounds. Each slice starts at a corner of an earlier slice (TrUv across a row, BlUv down
		/// a column), so the slices tile with no gaps. Pixel sizes stored here are the texture's
		/// own; UpdateSprite replaces them with on-screen sizes.
		/// </summary>
		private void UpdateOriginalPolys()
		{
			// Copied to float so the pixel ratios below use float division.
			float texWidth = _OriginalTexture.Width;
			float texHeight = _OriginalTexture.Height;
			// Example: on a 30-pixel-wide texture with left 10 and right 20, the three columns
			// take 10/30, 10/30 and 10/30 of the UV width.
			var widthProportion = _ScalableLeft / texWidth;
			var heightProportion = _ScalableTop/ texHeight;
			var xDiff = _OriginalTexture.SourceTrUvX - _OriginalTexture.SourceTlUvX;
			// The UV span of the texture's source region, so slices work for textures that cover
			// only part of an atlas.
			var yDiff = _OriginalTexture.SourceBrUvY - _OriginalTexture.SourceTrUvY;
			//TopLeft
			_Parts[0] = new NinePatchPart(new Vector2(_ScalableLeft, _ScalableTop),
				new Rect(new Vector2(_OriginalTexture.SourceTlUvX, _OriginalTexture.SourceTlUvY),
					GetUvSize(widthProportion, xDiff, heightProportion, yDiff)),
				new Vector2(0, 0));
			//Top
			widthProportion = (_ScalableRight - _ScalableLeft) / texWidth;
			// Widths here and below are (right − left) for the middle column and (texWidth −
			// right) for the right column.
			_Parts[1] = new NinePatchPart(new Vector2(_ScalableRight - _ScalableLeft, _ScalableTop),
				new Rect(_Parts[0].TrUv, GetUvSize(widthProportion, xDiff, heightProportion, yDiff)),
				new Vector2(_ScalableLeft, 0));
			//TopRight
			widthProportion = (texWidth - _ScalableRight) / texWidth;
			_Parts[2] = new NinePatchPart(new Vector2(texWidth - _ScalableRight, _ScalableTop),
				new Rect(_Parts[1].TrUv, GetUvSize(widthProportion, xDiff, heightProportion, yDiff)),
				new Vector2(_ScalableRight, 0));
			//Left
			widthProportion = _ScalableLeft / texWidth;
			heightProportion = (_ScalableBottom - _ScalableTop) / texHeight;
			// Middle-row heights are (bottom − top); bottom-row heights below are (texHeight −
			// bottom).
			_Parts[3] = new NinePatchPart(new Vector2(_ScalableLeft, _ScalableBottom - _ScalableTop),
				new Rect(_Parts[0].BlUv, GetUvSize(widthProportion, xDiff, heightProportion, yDiff)),
				new Vector2(0, _ScalableTop));
            //Middle
            widthProportion = (_ScalableRight - _ScalableLeft) / texWidth;
            _Parts[4] = new NinePatchPart(new Vector2(_ScalableRight - _ScalableLeft, _ScalableBottom - _ScalableTop),
                new Rect(_Parts[1].BlUv, GetUvSize(widthProportion, xDiff, heightProportion, yDiff)),
                new Vector2(_ScalableLeft, _ScalableTop));
            //Right
            widthProportion = (texWidth - _ScalableRight) / texWidth;
            _Parts[5] = new NinePatchPart(new Vector2(texWidth - _ScalableRight, _ScalableBottom - _ScalableTop),
                new Rect(_Parts[2].BlUv, GetUvSize(widthProportion, xDiff, heightProportion, yDiff)),
                new Vector2(_ScalableRight, _ScalableTop));
            //BottomLeft
            widthProportion = _ScalableLeft / texWidth;
            heightProportion = (texHeight - _ScalableBottom) / texHeight;
            _Parts[6] = new NinePatchPart(new Vector2(_ScalableLeft, texHeight - _ScalableBottom),
                new Rect(_Parts[3].BlUv, GetUvSize(widthProportion, xDiff, heightProportion, yDiff)),
                new Vector2(0, _ScalableBottom));
            //Bottom
            widthProportion = (_ScalableRight - _ScalableLeft) / texWidth;
            _Parts[7] = new NinePatchPart(new Vector2(_ScalableRight - _ScalableLeft, texHeight - _ScalableBottom),
                new Rect(_Parts[4].BlUv, GetUvSize(widthProportion, xDiff, heightProportion, yDiff)),
                new Vector2(_ScalableLeft, _ScalableBottom));
            //BottomRight
            widthProportion = (texWidth - _ScalableRight) / texWidth;
            _Parts[8] = new NinePatchPart(new Vector2(texWidth - _ScalableRight, texHeight - _ScalableBottom),
                new Rect(_Parts[5].BlUv, GetUvSize(widthProportion, xDiff, heightProportion, yDiff)),
                new Vector2(_ScalableRight, _ScalableBottom));
			// Makes the next UpdateSprite rebuild the drawn polys from the new slices.
			_BufferedTranslateMatrixInvalid = true;
        }

		/// <summary>
		/// Scales the source UV span by the slice's share of the texture in each axis.
		/// </summary>
		private Vector2 GetUvSize(float widthProportion, float xDiff, float heightProportion, float yDiff)
		{
			return new Vector2(widthProportion * xDiff, heightProportion * yDiff);
		}

		/// <summary>
		/// Lazily rebuilds the drawn polys; cheap to call often because it returns at once unless a
		/// buffered flag is set. Getters, culling and constructors all call it before reading
		/// _DrawnPolys.
		/// </summary>
		public void UpdateSprite()
		{
			// Nothing has changed since the last rebuild, so the existing polys still hold.
			if (!_BufferedTranslateMatrixInvalid && !_BufferedScaleMatrixInvalid) return;
			if (_SpriteContainer == null) return;
			// Cleared here, so after this point the list is empty until the loop below refills all
			// nine polys.
			_DrawnPolys.Clear();
			if (_ContainerChanged)
			{
				// left/right/top/bottom are the fixed edge sizes in pixels; center and middle take
				// whatever remains of the scaled container. Example: a 30×30 texture with bounds
				// 10/20/10/20 in a 100-wide container leaves center = 100 − 10 − 10 = 80.
				float left = _ScalableLeft;
				float right = _OriginalTexture.Width - _ScalableRight;
				// Math.Abs keeps a negative container scale from giving a negative size.
				float center = Math.Abs(_SpriteContainer.Width * _SpriteContainer.ScaleX) - (_OriginalTexture.Width - _ScalableRight) - _ScalableLeft;
				float top = _ScalableTop;
				float bottom = _OriginalTexture.Height - _ScalableBottom;
				float middle = Math.Abs(_SpriteContainer.Height * _SpriteContainer.ScaleY) - (_OriginalTexture.Height - _ScalableBottom) - _ScalableTop;
				// The container is smaller than the fixed edges in at least one axis, so the edges
				// must shrink to fit.
				if (center < 0 || middle < 0)
				{
					// Each edge's expected size is its share of the texture applied to the new
					// container size; heightScale and widthScale are the smaller of the
					// expected-to-original ratios in each axis.
					var newHeight = Math.Abs(_SpriteContainer.Height * _SpriteContainer.ScaleY);
					var heightPercent = (_OriginalTexture.Height - _ScalableBottom)/ _OriginalTexture.Height;
					var newWidth = Math.Abs(_SpriteContainer.Width * _SpriteContainer.ScaleX);
					var widthPercent = (_OriginalTexture.Width - _ScalableRight) / _OriginalTexture.Width;
					var expectedHeight = (_ScalableTop / _OriginalTexture.Height) * newHeight;
					var expectedBottom = heightPercent * newHeight;
					var heightScale = Math.Min(expectedHeight / top, expectedBottom / bottom);
					var expectedWidth = (_ScalableLeft / _OriginalTexture.Width)*newWidth;
					var expectedRight = widthPercent*newWidth;
					var widthScale = Math.Min(expectedRight / right, expectedWidth / left);
					// If both axes overflow, one common factor shrinks all four edges; if only one
					// does, that axis keeps its proportional edges and its factor also shrinks the
					// other axis's edges, so the corners keep their shape.
					if (center < 0 && middle < 0)
					{
						var scaleMod = Math.Min(widthScale, heightScale);
						expectedHeight = top*scaleMod;
						expectedBottom = bottom*scaleMod;
						expectedWidth = left*scaleMod;
						expectedRight = right*scaleMod;
					}
					else if (center < 0)
					{
						expectedHeight = top*widthScale;
						expectedBottom = bottom*widthScale;
					}
					else
					{
						expectedWidth = left*heightScale;
						expectedRight = right*heightScale;
					}
					// The centre and middle take what remains after the shrunken edges.
					left = expectedWidth;
					right = expectedRight;
					center = newWidth - left - right;
					top = expectedHeight;
					bottom = expectedBottom;
					middle = newHeight - top - bottom;
				}
				//TopLeft
				_Parts[0].UpdateSizeAndOffset(Vector2.Zero, left, top);
				//Top
				_Parts[1].UpdateSizeAndOffset(new Vector2(_Parts[0].Tr.X, 0), center, top);
				//TopRight
				_Parts[2].UpdateSizeAndOffset(new Vector2(_Parts[1].Tr.X, 0), right, top);
				//Left
				_Parts[3].UpdateSizeAndOffset(new Vector2(0f, _Parts[0].Bl.Y), left, middle);
				//Middle
				_Parts[4].UpdateSizeAndOffset(new Vector2(_Parts[3].Tr.X, _Parts[1].Bl.Y), center, middle);
				//Right
				_Parts[5].UpdateSizeAndOffset(new Vector2(_Parts[4].Tr.X, _Parts[2].Bl.Y), right, middle);
				//BottomLeft
				_Parts[6].UpdateSizeAndOffset(new Vector2(0f, _Parts[3].Bl.Y), left, bottom);
				//Bottom
				_Parts[7].UpdateSizeAndOffset(new Vector2(_Parts[6].Tr.X, _Parts[4].Bl.Y), center, bottom);
				//BottomRight
				_Parts[8].UpdateSizeAndOffset(new Vector2(_Parts[7].Tr.X, _Parts[5].Bl.Y), right, bottom);
				// Each part's offset above is chained from the Tr or Bl of an earlier part, so
				// parts must be laid out in index order.
				_ContainerChanged = false;
			}
			// With ScaleLocked, scale has already gone into the container's size, so the parts get
			// One to avoid scaling twice.
			if (_BufferedScaleMatrixInvalid)
			{
				foreach (var part in _Parts)
					part.UpdateScale(ScaleLocked ? Vector2.One : _Scale);
				_BufferedScaleMatrixInvalid = false;
			}
			// Each part's poly is placed relative to the container's absolute top-left anchor, and
			// every part scales about the same ScaleOrigin.
			foreach (var part in _Parts)
			{
				var poly = part.CreatePoly(_OriginalTexture, Colour,ScaleOrigin);
				poly.UpdatePosition(new Vector3(_SpriteContainer.TopLeftAnchor.GetAbsolutePosition()), 0, Vector3.Zero, 1, 1, Vector3.Zero);
				_DrawnPolys.Add(poly);
			}
			// Index 0 is the top-left part, so its corner is the sprite's drawn top-left.
			_DrawnTl = _DrawnPolys[0].Tl.Xy;
			_BufferedTranslateMatrixInvalid = false;
		}

		public override void SetTexture(string texture)
		{
			Texture = TextureManager.GetTexture(texture, true);
		}

		/// <summary>
		/// Axis-aligned overlap test with inclusive edges against the given rectangle; returns
		/// false once disposed.
		/// </summary>
		public override bool VisibleWithinBounds(int x, int y, int right, int bottom)
		{
			if (IsDisposed()) return false;
			if (_DrawnTl.X + Width < x) return false;
			if (_DrawnTl.Y + Height < y) return false;
			if (_DrawnTl.X > right) return false;
			if (_DrawnTl.Y > bottom) return false;
			return true;
		}

		/// <summary>
		/// Culls only when both the left and right (or top and bottom) edges lie beyond the same
		/// side of the view, so a sprite that straddles a view edge is still drawn.
		/// </summary>
		internal override bool InternalShouldDraw(int x, int y, int right, int bottom)
		{
			if (_Disposed) return false;
			if (_SkipRender) return false;
			// Refreshes _DrawnTl before it is tested.
			UpdateSprite();
			if (_DrawnTl.X < x && _DrawnTl.X + Width < x) return false;
			if (_DrawnTl.Y < y && _DrawnTl.Y + Height < y) return false;
			if (_DrawnTl.X > right && _DrawnTl.X + Width > right) return false;
			if (_DrawnTl.Y > bottom && _DrawnTl.Y + Height > bottom) return false;
			return true;
		}

		/// <summary>
		/// A layout move can change both the container's position and its size, so the whole layout
		/// is redone.
		/// </summary>
		public override void LayoutPositionUpdate(Anchor anchor)
		{
			base.LayoutPositionUpdate(anchor);
			_ContainerChanged = true;
			_BufferedTranslateMatrixInvalid = true;
		}

		/// <summary>
		/// Each poly adds four 2D vertices in Tl, Bl, Br, Tr order and two triangles (0,1,2) and
		/// (0,2,3). Example: the first poly at vertPos 0 gives indices 0,1,2,0,2,3, and the next at
		/// vertPos 8 gives 4,5,6,4,6,7.
		/// </summary>
		public override void AppendToVBO_VI(ref float[] vertexArray, ref ushort[] indexList, ref int vertPos, ref int indexPos)
		{
			foreach (var poly in _DrawnPolys)
			{
				// Two floats per vertex, so vertex index = float position / 2. The ushort cast
				// means vertex indices must stay at or below 65535.
				var lastPos = vertPos;
				vertexArray[vertPos++] = poly.Tl.X;
				vertexArray[vertPos++] = poly.Tl.Y;
				vertexArray[vertPos++] = poly.Bl.X;
				vertexArray[vertPos++] = poly.Bl.Y;
				vertexArray[vertPos++] = poly.Br.X;
				vertexArray[vertPos++] = poly.Br.Y;
				vertexArray[vertPos++] = poly.Tr.X;
				vertexArray[vertPos++] = poly.Tr.Y;
				indexList[indexPos++] = (ushort)(lastPos / 2);
				indexList[indexPos++] = (ushort)(lastPos / 2 + 1);
				indexList[indexPos++] = (ushort)(lastPos / 2 + 2);
				indexList[indexPos++] = (ushort)(lastPos / 2);
				indexList[indexPos++] = (ushort)(lastPos / 2 + 2);
				indexList[indexPos++] = (ushort)(lastPos / 2 + 3);
			}
		}

		/// <summary>
		/// Writes UVs in the same Tl, Bl, Br, Tr vertex order as AppendToVBO_VI.
		/// </summary>
		public override void AppendToVBO_TC(ref float[] textureCoordinateArray, ref int position)
		{
			// With no texture nothing is written and position is not advanced.
			if (Texture == null) return;
			foreach (var poly in _DrawnPolys)
			{
				textureCoordinateArray[position++] = poly.UvTl.X;
				textureCoordinateArray[position++] = poly.UvTl.Y;
				textureCoordinateArray[position++] = poly.UvBl.X;
				textureCoordinateArray[position++] = poly.UvBl.Y;
				textureCoordinateArray[position++] = poly.UvBr.X;
				textureCoordinateArray[position++] = poly.UvBr.Y;
				textureCoordinateArray[position++] = poly.UvTr.X;
				textureCoordinateArray[position++] = poly.UvTr.Y;
			}
		}

		/// <summary>
		/// Four RGBA bytes per vertex and four vertices per poly, all with the same sprite colour.
		/// </summary>
		public override void AppendToVBO_C(ref byte[] colorArray, ref int position)
		{
			foreach (var poly in _DrawnPolys)
			{
				for (var i = 0; i < 4; i++)
				{
					colorArray[position++] = Convert.ToByte(_SpriteColour.R*255);
					colorArray[position++] = Convert.ToByte(_SpriteColour.G*255);
					colorArray[position++] = Convert.ToByte(_SpriteColour.B*255);
					colorArray[position++] = Convert.ToByte(_SpriteColour.A*255);
				}
			}
		}

		/// <summary>
		/// Quads appended per draw: nine after an update, zero if the polys were never built.
		/// </summary>
		public override int QuadValue()
		{
			return _DrawnPolys.Count;
		}

		/// <summary>
		/// Hidden, fully transparent or override-hidden sprites skip rendering.
		/// </summary>
		protected override void CheckShouldDraw()
		{
			_SkipRender = IsHidden() || Math.Abs(_SpriteColour.A) < 1.1754944e-38f || _InvisibleOverride;
		}

		/// <summary>
		/// ScaleX, ScaleY and Scale all record _Scale; only the locked mode also passes it to the
		/// container and forces an edge relayout.
		/// </summary>
		public override float ScaleX
		{
			get { return _Scale.X; }
			set
			{
				_Scale.X = value;
				if (ScaleLocked)
				{
					_SpriteContainer.ScaleX = value;
					_ContainerChanged = true;
				}
				_BufferedScaleMatrixInvalid = true;
				_BufferedTranslateMatrixInvalid = true;
			}
		}

		public override float ScaleY
		{
			get { return _Scale.Y; }
			set
			{
				_Scale.Y = value;
				if (ScaleLocked)
				{
					_SpriteContainer.ScaleY = value;
					_ContainerChanged = true;
				}
				_BufferedScaleMatrixInvalid = true;
				_BufferedTranslateMatrixInvalid = true;
			}
		}

		public override float Scale
		{
			set
			{
				_Scale = new Vector2(value, value);
				if (ScaleLocked)
				{
					_SpriteContainer.Scale = value;
					_ContainerChanged = true;
				}
				_BufferedScaleMatrixInvalid = true;
				_BufferedTranslateMatrixInvalid = true;
			}
		}

		/// <summary>
		/// Only the scale flag is raised, which alone makes UpdateSprite rebuild the polys about
		/// the new origin.
		/// </summary>
		public override Vector2 ScaleOrigin
		{
			get { return _ScaleOrigin.Xy; }
			set
			{
				_ScaleOrigin = new Vector3(value);
				_BufferedScaleMatrixInvalid = true;
			}
		}
		public override float ScaleOriginX
		{
			get { return _ScaleOrigin.X; }
			set
			{
				_ScaleOrigin.X = value;
				_BufferedScaleMatrixInvalid = true;
			}
		}
		public override float ScaleOriginY
		{
			get { return _ScaleOrigin.Y; }
			set
			{
				_ScaleOrigin.Y = value;
				_BufferedScaleMatrixInvalid = true;
			}
		}

		/// <summary>
		/// TopLeft and the other corner getters rebuild first if stale, then read corner parts 0,
		/// 2, 6 and 8.
		/// </summary>
		public override Vector2 TopLeft
		{
			get
			{
				if (_BufferedTranslateMatrixInvalid || _BufferedScaleMatrixInvalid) UpdateSprite();
				return _DrawnTl;
			}
		}

		public override Vector2 TopRight
		{
			get { if (_BufferedTranslateMatrixInvalid || _BufferedScaleMatrixInvalid) UpdateSprite(); return _DrawnPolys[2].Tr.Xy; }
		}

		public override Vector2 BottomLeft
		{
			get { if (_BufferedTranslateMatrixInvalid || _BufferedScaleMatrixInvalid) UpdateSprite(); return _DrawnPolys[6].Bl.Xy; }
		}

		public override Vector2 BottomRight
		{
			get { if (_BufferedTranslateMatrixInvalid || _BufferedScaleMatrixInvalid) UpdateSprite(); return _DrawnPolys[8].Br.Xy; }
		}

		/// <summary>
		/// The rotation members below all throw: a nine-patch is always drawn axis-aligned.
		/// </summary>
		public override void Rotate(float rotation)
		{
			throw new NotSupportedException("Rotate isn't supported for a Nine-Patch");
		}

		public override float Rotation
		{
			get { throw new NotSupportedException("Rotation isn't supported for a Nine-Patch"); }
			set { throw new NotSupportedException("Rotation isn't supported for a Nine-Patch"); }
		}

		public override float RotationOriginX
		{
			get { throw new NotSupportedException("RotationOriginX isn't supported for a Nine-Patch"); }
			set { throw new NotSupportedException("RotationOriginX isn't supported for a Nine-Patch"); }
		}

		public override float RotationOriginY
		{
			get { throw new NotSupportedException("RotationOriginY isn't supported for a Nine-Patch"); }
			set { throw new NotSupportedException("RotationOriginY isn't supported for a Nine-Patch"); }
		}

		public override Vector2 RotationOrigin
		{
			get { throw new NotSupportedException("RotationOrigin isn't supported for a Nine-Patch"); }
			set { throw new NotSupportedException("RotationOrigin isn't supported for a Nine-Patch"); }
		}

		/// <summary>
		/// Maps between the sprite's alignment enum and the container's; any value outside the
		/// three cases throws.
		/// </summary>
		public override HorizontalAlignment HorizontalAlign
		{
			get
			{
				switch (_SpriteContainer.HorizontalAlignment)
				{
					case Container.HAlignment.LEFT:
						return HorizontalAlignment.LEFT;
					case Container.HAlignment.CENTER:
						return HorizontalAlignment.CENTER;
					case Container.HAlignment.RIGHT:
						return HorizontalAlignment.RIGHT;
					default:
						throw new NotSupportedException($"HorizontalAlignment {_SpriteContainer.HorizontalAlignment} is not supported");
				}
			}
			set
			{
				switch (value)
				{
					case HorizontalAlignment.LEFT:
						_SpriteContainer.HorizontalAlignment = Container.HAlignment.LEFT;
						break;
					case HorizontalAlignment.CENTER:
						_SpriteContainer.HorizontalAlignment = Container.HAlignment.CENTER;
						break;
					case HorizontalAlignment.RIGHT:
						_SpriteContainer.HorizontalAlignment = Container.HAlignment.RIGHT;
						break;
					default:
						throw new NotSupportedException($"HorizontalAlignment {value} is not supported");
				}
			}
		}

		public override VerticalAlignment VerticalAlign
		{
			get
			{
				switch (_SpriteContainer.VerticalAlignment)
				{
					case Container.VAlignment.TOP:
						return VerticalAlignment.TOP;
					case Container.VAlignment.CENTER:
						return VerticalAlignment.CENTER;
					case Container.VAlignment.BOTTOM:
						return VerticalAlignment.BOTTOM;
					default:
						throw new NotSupportedException($"VerticalAlignment {_SpriteContainer?.VerticalAlignment} is not supported");
				}
			}
			set
			{
				switch (value)
				{
					case VerticalAlignment.TOP:
						_SpriteContainer.VerticalAlignment = Container.VAlignment.TOP;
						break;
					case VerticalAlignment.CENTER:
						_SpriteContainer.VerticalAlignment = Container.VAlignment.CENTER;
						break;
					case VerticalAlignment.BOTTOM:
						_SpriteContainer.VerticalAlignment = Container.VAlignment.BOTTOM;
						break;
					default:
						throw new NotSupportedException($"VerticalAlignment {value} is not supported");
				}
			}
		}

		/// <summary>
		/// One slice: fixed UVs, plus a size, offset and scale that UpdateSprite changes. Offsets
		/// are local to the container's top-left.
		/// </summary>
		private class NinePatchPart
		{
			private Vector2 _Size;
			private Vector2 _Offset;
			/// <summary>
			/// Fixed for the part's life; a new texture or scalable area builds new parts.
			/// </summary>
			private readonly Rect _Uvs;
			private Vector2 _Scale;

			public Vector2 TrUv
			{
				get { return _Uvs.TopRight(); }
			}
			public Vector2 BlUv
			{
				get { return _Uvs.BottomLeft(); }
			}
			/// <summary>
			/// Tr and Bl are the local right and bottom edges that the next part's offset is
			/// chained from.
			/// </summary>
			public Vector2 Tr
			{
				get { return _Offset + new Vector2(_Size.X, 0); }
			}
			public Vector2 Bl
			{
				get { return _Offset + new Vector2(0, _Size.Y); }
			}

			public NinePatchPart(Vector2 size, Rect uvs, Vector2 offset)
			{
				_Size = size;
				_Offset = offset;
				_Uvs = uvs;
				_Scale = Vector2.One;
			}

			/// <summary>
			/// Only stores values; takes effect on the next CreatePoly.
			/// </summary>
			public void UpdateSizeAndOffset(Vector2 offset, float width, float height)
			{
				_Size = new Vector2(width, height);
				_Offset = offset;
			}

			public void UpdateScale(Vector2 scale)
			{
				_Scale = scale;
			}

			public Poly CreatePoly(Texture tex, Colour col, Vector2 scaleOrigin)
			{
				// The scale origin is made relative to this part's offset, so all nine parts scale
				// about one shared point.
				var poly = Poly.FromComplex(new Vector3(_Offset), _Size.X, _Size.Y, 0f, Vector3.Zero, _Scale, new Vector3(scaleOrigin-_Offset));
				poly.UvTl = new Vector2h(_Uvs.TopLeft().X,_Uvs.TopLeft().Y);
				poly.UvTr = new Vector2h(_Uvs.TopRight().X,_Uvs.TopRight().Y);
				poly.UvBl = new Vector2h(_Uvs.BottomLeft().X,_Uvs.BottomLeft().Y);
				poly.UvBr = new Vector2h(_Uvs.BottomRight().X,_Uvs.BottomRight().Y);
				poly.Tex = tex;
				poly.Colour = col;
				return poly;
			}
		}
	}
}
