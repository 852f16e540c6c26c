using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Kraken.Core.Assets;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.ErrorManagement.Exceptions;
using OpenTK;
using Sprite = Kraken.Core.Graphics.Sprites.Sprite;
using System.Xml.Linq;

namespace Kraken.Core.Graphics.Sprites.Primitives {

	public class LinePart {
		public Vector3 BottomLeft;
		public Vector3 BottomRight;
		public Vector2 EndPosition;
		public Vector2 StartPosition;
		public Vector3 TopLeft;
		public Vector3 TopRight;
		public LinePart() {}
	}

	/// <summary>
	/// A basic line made up by lines defined in the parameter <paramref name="lines" /> in the constructor with all applied
	/// rotations, <paramref name="scale" />s and <paramref name="offsets" />.
	/// Quads that comprise this sprite component can be iterated through using the
	/// <see cref="Sprite.QuadValue">QuadValue()</see> function.
	/// <para />
	/// Programmer Notes: This sprite class has to do things differently, an idea which allows for the rotation of the overall
	/// object without losing the linear interpolation between sections, given the main render type works by treating each quad
	/// as a separate, different object.
	/// This is done by rendering each quad without rotation based on the given (or just next) values, but from these positions
	/// to create a correct end tip and joint, different calculations based on the rendered portion need to be conducted within
	/// the constructor. Further, for rotation the difference between point 1 and the others in the array have to be taken into
	/// account to calculate the rotation of the parts.
	/// Although this sounds easy, there are issues dealing with Rotation where the calculations need to be done within real
	/// time, however the base values need to remain intact and not altered. For this reason the final vertice need to first be
	/// rotated (and scaled and offsetted) around the points calculated in the constructor, and these new values need to be
	/// re-calculated and set for the required overlap, taking this into account.
	/// </summary>
	public class BatchLine : Sprite {
		internal const string PARSEDPACKAGENAME = "BatchLine";
		private Vector2 _BottomRight;
		/// <summary>
		/// The list of drawn positions that are available for the shader to draw.
		/// </summary>
		protected List<LinePart> _DrawnPositions;
		private float _HalfLineThickness = 5f;
		private float _LineHeight;

		private float _LineThickness = 10f;

		private float _LineWidth;
		/// <summary>
		/// The original positions which this Sprite should be set to, these might or might not be the final drawn points.
		/// </summary>
		protected List<Vector2> _OriginalPositions;
		private Vector2 _TopLeft;

		/// <summary>
		/// Constructs a BatchLine
		/// </summary>
		/// <param name="z">the z Layering position to draw this sprite</param>
		/// <param name="lines">The list of lines to add for this BatchLine, there must be at least 2 elements in this list</param>
		/// <param name="colour">The base colour of this BatchLine. This can be altered later with SetColours.</param>
		/// <param name="lineThickness">
		/// The thickness the line will be drawn with, this will be the width if the line was
		/// horizontal
		/// </param>
		public BatchLine(int z, IEnumerable<Vector2> lines, Colour colour, float lineThickness = 10f) {
			Z = z;
			LineThickness = lineThickness;
			Colour = colour;
			Position = lines.First();
			BaseQuad.Tex = TextureManager.GetTexture("System/WhitePixel", true);
			_OriginalPositions = lines.ToList();
			_DrawnPositions = new List<LinePart>();
			_BufferedTranslateMatrixInvalid = true;
			UpdatePositions();
			UpdatePause();
		}

		/// <summary>
		/// Constructs a <see cref="Sprite">Sprite</see> from a <see cref="ParsedPackage">ParsedPackage</see> and adds it to the
		/// <see cref="SpriteManager">SpriteManager</see> with the Z index set by the parent, or when no parent is defined, the
		/// default Z value.
		/// Type: <see cref="BatchLine.PARSEDPACKAGENAME">"BatchLine"</see>
		/// The <see cref="ParsedPackage.Values">Values</see> which need to be defined are:
		/// <para><list type="bullet">
		/// <item>
		/// <description><see cref="BatchLine.xParts">xParts</see> as a
		/// <see cref="System.Collections.Generic.List">List</see> of
		/// <see cref="float">float</see> of all x coordinates for each point along the BatchLine.</description>
		/// </item>
		/// <item>
		/// <description><see cref="BatchLine.yParts">yParts</see> as a
		/// <see cref="System.Collections.Generic.List">List</see> of
		/// <see cref="float">float</see> of all y coordinates for each point along the BatchLine.</description>
		/// </item>
		/// <item>
		/// <description><see cref="BatchLine.LineThickness">LThickness</see> as a <see cref="float">float</see>, the thickness
		/// associated the drawn line. If the line was perfectly horizontal, this would be the height.</description>
		/// </item>
		/// </list></para>
		/// This <see cref="ParsedPackage">ParsedPackage</see> can be generated from a source XElement with the
		/// <see cref="XMLToParsedPackage">XMLToParsedPackage( <paramref name="node" /> )</see> function.
		/// <seealso cref="Sprite.Type">Type</seealso>
		/// </summary>
		/// <param name="package">The ParsedPackage to construct the Sprite from.</param>
		public BatchLine(ParsedPackage package) : base(package, false) {
			BaseQuad.Tex = TextureManager.GetWhitePixel();
			List<float> xParts = null;
			List<float> yParts = null;
			foreach (var tup in package.Values) {
				switch (tup.Item1) {
					case "LThickness":
						LineThickness = (float) tup.Item2;
						continue;
					case "xParts":
						xParts = (List<float>) tup.Item2;
						continue;
					case "yParts":
						yParts = (List<float>) tup.Item2;
						continue;
				}
			}
			if (xParts == null || yParts == null) {
				throw new BadLayoutXML("LinePoints need to be defined for the BatchLine");
			}
			var lineParts = new List<Vector2>();
			for (var i = 0; i < xParts.Count; i++) {
				lineParts.Add(new Vector2(xParts[i], yParts[i]));
			}
			if (Position == Vector2.Zero) {
				Position = lineParts.First();
			}
			_OriginalPositions = lineParts;
			_DrawnPositions = new List<LinePart>();
			_BufferedTranslateMatrixInvalid = true;
			UpdatePositions();
			UpdatePause();
		}

		/// <summary>
		/// Converts an XML <see cref="XElement">XElement</see> to a <see cref="ParsedPackage">ParsedPackage</see> for this Sprite
		/// Type.
		/// Type: <see cref="BatchLine.PARSEDPACKAGENAME">"BatchLine"</see>
		/// The XElements that need to be defined in the <paramref name="node" /> element are:
		/// <para><list type="bullet">
		/// <item>
		/// <description><see cref="BatchLine.LineThickness">LineThickness</see> as a <see cref="float">float</see> (optional, defaults to 10), the thickness of the line.</description>
		/// </item>
		/// <item>
		/// <description><see cref="BatchLine.LinePoints">LinePoints</see> as a <see cref="System.Collections.Generic.List">List</see> of
		/// <see cref="float">float</see>
		/// x/y pairs, each x and y value should be written into the XML element as "X" and "Y" attribute values.
		/// These element names can be repeated to define the number of lines required, with the current position written into the
		/// XML element.</description>
		/// </item>
		/// </list></para>
		/// The ParsedPackage's <see cref="ParsedPackage.Values">Values</see> tuple list will also contain the following values:
		/// <para><list type="bullet">
		/// <item>
		/// <description><see cref="BatchLine.xParts">xParts</see> as a <see cref="System.Collections.Generic.List">List</see>
		/// of
		/// <see cref="float">float</see> of all X coordinates for each point along the BatchLine.</description>
		/// </item>
		/// <item>
		/// <description><see cref="BatchLine.yParts">yParts</see> as a <see cref="System.Collections.Generic.List">List</see>
		/// of
		/// <see cref="float">float</see> of all Y coordinates for each point along the BatchLine.</description>
		/// </item>
		/// </list></para>
		/// <seealso cref="BatchLine.Type">Type</seealso>
		/// </summary>
		/// <param name="node">The source <see cref="XElement">XElement</see> to convert to a <see cref="ParsedPackage">ParsedPackage</see></param>
		/// <returns>A <see cref="ParsedPackage">ParsedPackage</see> holding all <see cref="ParsedPackage.Values">Values</see>.</returns>
		public new static ParsedPackage XMLToParsedPackage(XElement node) {
			ParsedPackage package = Sprite.XMLToParsedPackage(node);
			List<Tuple<string, object>> tup = new List<Tuple<string, object>>();
			List<float> xPar = new List<float>();
			List<float> yPar = new List<float>();
			foreach (XElement element in node.Elements()) {
				switch (element.Name.ToString().ToLowerInvariant()) {
					case "linepoints":
						if (!element.Elements().Any()) {
							throw new BadLayoutXML("LinePoints needs to have points defined as child elements!");
						}
						if (element.Elements().Count() < 2) {
							throw new BadLayoutXML("There needs to be at least 2 points defined!");
						}
						foreach (XElement point in element.Elements()) {
							if (point.Attributes().Count() != 2) {
								throw new BadLayoutXML("Each point should have an X and Y attribute");
							}
							xPar.Add(float.Parse(point.Attribute("X").Value, CultureInfo.InvariantCulture.NumberFormat));
							yPar.Add(float.Parse(point.Attribute("Y").Value, CultureInfo.InvariantCulture.NumberFormat));
						}
						break;
					case "linethickness":
						tup.Add(new Tuple<string, object>("LThickness", float.Parse(element.Value, CultureInfo.InvariantCulture.NumberFormat)));
						break;
				}
			}
			tup.Add(new Tuple<string, object>("xParts", xPar));
			tup.Add(new Tuple<string, object>("yParts", yPar));
			package.Type = PARSEDPACKAGENAME;
			package.Values.AddRange(tup);
			return package;
		}

		#region Properties

		/// <summary>
		/// The final thickness of the line, for a horizontal line, the thickness will be the height.
		/// </summary>
		public float LineThickness {
			get => _LineThickness;
			set {
				_LineThickness = value;
				_HalfLineThickness = 0.5f * value;
			}
		}

		/// <summary>
		/// The list of drawn positions that are available for the shader to draw.
		/// </summary>
		public List<LinePart> DrawnPositions => _DrawnPositions;

		/// <inheritdoc />
		public override Texture Texture {
			get => base.Texture;
			set {
				if (IsDisposed()) {
					throw new IsDisposedException();
				}
				BaseQuad.Tex = value;
			}
		}

		/// <summary>
		/// Change the rotation amount of the Sprite.
		/// </summary>
		public override float Rotation {
			get => _Rotation;
			set {
				_Rotation = value;
				_BufferedTranslateMatrixInvalid = true;
			}
		}

		/// <summary>
		/// The position to rotate the sprite around.
		/// </summary>
		public override Vector2 RotationOrigin {
			get => _RotationOrigin.Xy;
			set {
				_RotationOrigin.Xy = value;
				if (Width != 0) {
					_RotationOriginXPercent = _RotationOrigin.X / Width;
				}
				if (Height != 0) {
					_RotationOriginYPercent = _RotationOrigin.Y / Height;
				}
				_BufferedTranslateMatrixInvalid = true;
			}
		}

		/// <summary>
		/// The X position to rotate the sprite around.
		/// </summary>
		public override float RotationOriginX {
			get => _RotationOrigin.X;
			set {
				_RotationOrigin.X = value;
				if (Width != 0) {
					_RotationOriginXPercent = _RotationOrigin.X / Width;
				}
				_BufferedTranslateMatrixInvalid = true;
			}
		}

		/// <summary>
		/// The Y position to rotate the sprite around.
		/// </summary>
		public override float RotationOriginY {
			get => _RotationOrigin.Y;
			set {
				_RotationOrigin.Y = value;
				if (Height != 0) {
					_RotationOriginYPercent = _RotationOrigin.Y / Height;
				}
				_BufferedTranslateMatrixInvalid = true;
			}
		}

		/// <summary>
		/// The "zooming" level applying to the sprite.
		/// </summary>
		public override float Scale {
			set {
				_Scale.X = value;
				_Scale.Y = value;
				_BufferedTranslateMatrixInvalid = true;
			}
		}

		/// <summary>
		/// The position to zoom the sprite with from the actual position within the game world.
		/// </summary>
		public override Vector2 ScaleOrigin {
			get => _ScaleOrigin.Xy;
			set {
				_ScaleOrigin.Xy = value;
				if (Width != 0) {
					_ScaleOriginXPercent = _ScaleOrigin.X / Width;
				}
				if (Height != 0) {
					_ScaleOriginYPercent = _ScaleOrigin.Y / Height;
				}
				_BufferedTranslateMatrixInvalid = true;
			}
		}

		/// <summary>
		/// The Y position to zoom the sprite with from the actual position within the game world.
		/// </summary>
		public override float ScaleOriginY {
			get => _ScaleOrigin.Y;
			set {
				_ScaleOrigin.Y = value;
				if (Height != 0) {
					_ScaleOriginYPercent = value / Height;
				}
				_BufferedTranslateMatrixInvalid = true;
			}
		}

		/// <summary>
		/// The X position to zoom the sprite with from the actual position within the game world.
		/// </summary>
		public override float ScaleOriginX {
			get => _ScaleOrigin.X;
			set {
				_ScaleOrigin.X = value;
				if (Width != 0) {
					_ScaleOriginXPercent = value / Width;
				}
				_BufferedTranslateMatrixInvalid = true;
			}
		}

		/// <summary>
		/// The "zooming" amount applying to the sprite.
		/// </summary>
		public override float ScaleX {
			get => _Scale.X;
			set {
				_Scale.X = value;
				_BufferedTranslateMatrixInvalid = true;
			}
		}

		/// <summary>
		/// The "zooming" amount applying to the sprite.
		/// </summary>
		public override float ScaleY {
			get => _Scale.Y;
			set {
				_Scale.Y = value;
				_BufferedTranslateMatrixInvalid = true;
			}
		}

		/// <summary>
		/// Set the Width of the Sprite, the Width can be retrieved the same way.
		/// If the sprite is scaled this is the size when modified by the scales!
		/// </summary>
		public override float Width {
			get {
				UpdatePositions();
				return _LineWidth;
			}
			set => throw new NotSupportedException();
		}

		/// <summary>
		/// Set the Height of the Sprite, the Height can be retrieved the same way.
		/// If the sprite is scaled this is the size when modified by the scales!
		/// </summary>
		public override float Height {
			get {
				UpdatePositions();
				return _LineHeight;
			}
			set => throw new NotSupportedException();
		}

		/// <summary>
		/// The X position of the Sprite, in the game world, before effects such as <see cref="Rotation">Rotation</see> and
		/// <see cref="Scale">Scale</see> are applied.
		/// </summary>
		public override float X {
			get => _X;
			set {
				_X = value;
				_BufferedTranslateMatrixInvalid = true;
			}
		}

		/// <summary>
		/// The Y position of the Sprite, in the game world, before effects such as <see cref="Rotation">Rotation</see> and
		/// <see cref="Scale">Scale</see> are applied.
		/// </summary>
		public override float Y {
			get => _Y;
			set {
				_Y = value;
				_BufferedTranslateMatrixInvalid = true;
			}
		}

		/// <summary>
		/// Normally, this would equal X as this is a line. However because of the way a line is drawn, this is not accurate.
		/// </summary>
		public override float XOffset {
			get => throw new NotSupportedException();
			set => throw new NotSupportedException();
		}

		/// <summary>
		/// Same as XOffset, this returns Y. But as this is a line and has different calculations than normal quads, this isn't
		/// supported.
		/// All returned numbers are unusable expect for a basic / normal drawn line.
		/// </summary>
		public override float YOffset {
			get => throw new NotSupportedException();
			set => throw new NotSupportedException();
		}

		#endregion

		/// <summary>
		/// Gathers the number of quads that need to be rendered to see this Sprite.
		/// Warning: If errors are shown with this count, the line will not be drawn correctly.
		/// </summary>
		/// <returns>The count of quads that have to be drawn on the screen.</returns>
		public override int QuadValue() {
			UpdatePositions();
			return _DrawnPositions.Count; //lineparts already = quad count
		}

		/// <summary>
		/// Calculates the positions for each quad and updates the <see cref="_DrawnPositions">DrawnLines</see> array.
		/// </summary>
		public void UpdatePositions() {
			if (!_BufferedTranslateMatrixInvalid || _DrawnPositions == null) {
				return;
			}
			_DrawnPositions.Clear();
			for (var i = 0; i < _OriginalPositions.Count - 1; i++) {
				var dir = _OriginalPositions[i + 1] - _OriginalPositions[i];
				var translate = _OriginalPositions[i] - _OriginalPositions.First();
				var length = dir.Length;
				var topLeft = Vector3.Zero;
				var topRight = new Vector3(length, 0, 0);
				var bottomRight = new Vector3(length, _LineThickness, 0);
				var bottomLeft = new Vector3(0, _LineThickness, 0);
				dir.Normalize();
				var up = new Vector2(1, 0);
				var dotScalar = up.X * dir.X + up.Y * dir.Y;
				var angle = (float) Math.Atan2(up.X * dir.Y - up.Y * dir.X, dotScalar);
				var rotOrigin = new Vector3(0, _HalfLineThickness, 0);
				var final = Matrix4.Identity;
				if (Math.Abs(angle) > 0.00001) {
					final *= Matrix4.CreateTranslation(-rotOrigin) * Matrix4.CreateRotationZ(angle)
						* Matrix4.CreateTranslation(rotOrigin);
				}
				final *= Matrix4.CreateTranslation(new Vector3(translate));
				var ld = new LinePart {
					StartPosition = _OriginalPositions[i],
					EndPosition = _OriginalPositions[i + 1],
					TopLeft = Vector3.TransformPosition(topLeft, final),
					TopRight = Vector3.TransformPosition(topRight, final),
					BottomRight = Vector3.TransformPosition(bottomRight, final),
					BottomLeft = Vector3.TransformPosition(bottomLeft, final)
				};
				_DrawnPositions.Add(ld);
				if (i - 1 >= 0) {
					var lastPart = _DrawnPositions[i - 1];
					var lastLine = lastPart.StartPosition - lastPart.EndPosition;
					var currentLine = ld.EndPosition - ld.StartPosition;
					lastLine.Normalize();
					currentLine.Normalize();
					dotScalar = lastLine.X * currentLine.X + lastLine.Y * currentLine.Y;
					angle = (float) Math.Atan2(lastLine.X * currentLine.Y - lastLine.Y * currentLine.X, dotScalar);
					if (angle < 0) {
						if (angle > -Math.PI / 2) {
							Vector2 intersectPoint;
							intersectPoint = GetIntersectionPoint(lastPart.TopLeft, lastPart.TopRight, ld.BottomRight, ld.BottomLeft);
							ld.BottomLeft = new Vector3(intersectPoint);
							lastPart.TopRight = new Vector3(intersectPoint);
							intersectPoint = GetIntersectionPoint(lastPart.BottomLeft, lastPart.BottomRight, ld.TopRight, ld.TopLeft);
							ld.TopLeft = new Vector3(intersectPoint);
							lastPart.BottomRight = new Vector3(intersectPoint);
							continue;
						}
						{
							Vector2 intersectPoint;
							intersectPoint = GetIntersectionPoint(lastPart.TopLeft, lastPart.TopRight, ld.TopRight, ld.TopLeft);
							ld.TopLeft = new Vector3(intersectPoint);
							lastPart.TopRight = new Vector3(intersectPoint);
							intersectPoint = GetIntersectionPoint(lastPart.BottomLeft, lastPart.BottomRight, ld.BottomRight, ld.BottomLeft);
							ld.BottomLeft = new Vector3(intersectPoint);
							lastPart.BottomRight = new Vector3(intersectPoint);
							continue;
						}
					}
					if (angle < Math.PI / 2) {
						Vector2 intersectPoint;
						intersectPoint = GetIntersectionPoint(lastPart.BottomLeft, lastPart.BottomRight, ld.TopRight, ld.TopLeft);
						ld.TopLeft = new Vector3(intersectPoint);
						lastPart.BottomRight = new Vector3(intersectPoint);
						intersectPoint = GetIntersectionPoint(lastPart.TopLeft, lastPart.TopRight, ld.BottomRight, ld.BottomLeft);
						ld.BottomLeft = new Vector3(intersectPoint);
						lastPart.TopRight = new Vector3(intersectPoint);
						continue;
					}
					{
						Vector2 intersectPoint;
						intersectPoint = GetIntersectionPoint(lastPart.BottomLeft, lastPart.BottomRight, ld.BottomRight, ld.BottomLeft);
						ld.BottomLeft = new Vector3(intersectPoint);
						lastPart.BottomRight = new Vector3(intersectPoint);
						intersectPoint = GetIntersectionPoint(lastPart.TopLeft, lastPart.TopRight, ld.TopRight, ld.TopLeft);
						ld.TopLeft = new Vector3(intersectPoint);
						lastPart.TopRight = new Vector3(intersectPoint);
					}
				}
			}
			CalculateBounds();
			foreach (var linePart in _DrawnPositions) {
				var final = Matrix4.Identity;
				if (Math.Abs(_Scale.X - 1) > 0.00001 || Math.Abs(_Scale.Y - 1) > 0.00001) {
					var origin = new Vector3(_ScaleOriginXPercent * _LineWidth, _ScaleOriginYPercent * _LineHeight, 0);
					final *= Matrix4.CreateTranslation(-origin) * Matrix4.CreateScale(_Scale.X, _Scale.Y, 1)
						* Matrix4.CreateTranslation(origin);
				}
				if (Math.Abs(_Rotation) > 0.00001) {
					var rotOrigin = new Vector3(_RotationOriginXPercent * _LineWidth, _RotationOriginYPercent * _LineHeight, 0);
					final *= Matrix4.CreateTranslation(-rotOrigin) * Matrix4.CreateRotationZ(_Rotation)
						* Matrix4.CreateTranslation(rotOrigin);
				}
				final *= Matrix4.CreateTranslation(new Vector3(X, Y, 0));
				linePart.TopLeft = Vector3.TransformPosition(linePart.TopLeft, final);
				linePart.TopRight = Vector3.TransformPosition(linePart.TopRight, final);
				linePart.BottomRight = Vector3.TransformPosition(linePart.BottomRight, final);
				linePart.BottomLeft = Vector3.TransformPosition(linePart.BottomLeft, final);
			}
			CalculateBounds();
			_BufferedTranslateMatrixInvalid = false;
		}

		//test if we are dealing with vertical and horizontal lines! (with extra if statements, but not more calculations)
		private Vector2 GetIntersectionPoint(Vector3 line1Start, Vector3 line1End, Vector3 line2Start, Vector3 line2End) {
			float x = 0;
			float y = 0;
			if (Math.Abs(line1End.Y - line1Start.Y) <= 1.1754944e-38f) {
				y = line1Start.Y;
				if (Math.Abs(line1End.X - line1Start.X) <= 1.1754944e-38f) {
					x = line1Start.X;
				} else if (Math.Abs(line2End.X - line2Start.X) <= 1.1754944e-38f) {
					x = line2Start.X;
				} else if (Math.Abs(line2End.Y - line2Start.Y) <= 1.1754944e-38f) {
					if (Math.Abs(line2End.Y - line1End.Y) > 1.1754944e-38f) {
						throw new ArgumentException("The given lines are parallel!");
					}
					x = line1End.X;
				} else {
					float line2Slope = (line2End.Y - line2Start.Y) / (line2End.X - line2Start.X);
					float line2Y = line2Start.Y - line2Slope * line2Start.X;
					x = (y - line2Y) / line2Slope;
				}
			} else if (Math.Abs(line2End.Y - line2Start.Y) <= 1.1754944e-38f) {
				y = line2Start.Y;
				if (Math.Abs(line1End.X - line1Start.X) <= 1.1754944e-38f) {
					x = line1Start.X;
				} else if (Math.Abs(line2End.X - line2Start.X) <= 1.1754944e-38f) {
					x = line2Start.X;
				} else {
					float line1Slope = (line1End.Y - line1Start.Y) / (line1End.X - line1Start.X);
					float line1Y = line1Start.Y - line1Slope * line1Start.X;
					x = (y - line1Y) / line1Slope;
				}
			} else if (Math.Abs(line1End.X - line1Start.X) <= 1.1754944e-38f) {
				x = line1Start.X;
				if (Math.Abs(line2End.X - line2Start.X) <= 1.1754944e-38f) {
					if (Math.Abs(line2End.X - line1End.X) > 1.1754944e-38f) {
						throw new ArgumentException("The given lines are parallel!");
					}
					y = line1End.Y;
				} else {
					float line2Slope = (line2End.Y - line2Start.Y) / (line2End.X - line2Start.X);
					float line2Y = line2Start.Y - line2Slope * line2Start.X;
					y = line2Slope * x + line2Y;
				}
			} else if (Math.Abs(line2End.X - line2Start.X) <= 1.1754944e-38f) {
				x = line2Start.X;
				float line1Slope = (line1End.Y - line1Start.Y) / (line1End.X - line1Start.X);
				float line1Y = line1Start.Y - line1Slope * line1Start.X;
				y = line1Slope * x + line1Y;
			} else {
				float line1Slope = (line1End.Y - line1Start.Y) / (line1End.X - line1Start.X);
				float line2Slope = (line2End.Y - line2Start.Y) / (line2End.X - line2Start.X);
				float line1Y = line1Start.Y - line1Slope * line1Start.X;
				x = (line2Start.Y - line2Slope * line2Start.X - line1Y) / (line1Slope - line2Slope);
				y = line1Slope * x + line1Y;
			}
			return new Vector2(x, y);
		}

		private void CalculateBounds() {
			_TopLeft = new Vector2(float.MaxValue, float.MaxValue);
			_BottomRight = new Vector2(float.MinValue, float.MinValue);
			foreach (var part in _DrawnPositions) {
				if (part.TopLeft.X < _TopLeft.X) {
					_TopLeft.X = part.TopLeft.X;
				}
				if (part.TopRight.X < _TopLeft.X) {
					_TopLeft.X = part.TopRight.X;
				}
				if (part.BottomLeft.X < _TopLeft.X) {
					_TopLeft.X = part.BottomLeft.X;
				}
				if (part.BottomRight.X < _TopLeft.X) {
					_TopLeft.X = part.BottomRight.X;
				}
				if (part.TopLeft.X > _BottomRight.X) {
					_BottomRight.X = part.TopLeft.X;
				}
				if (part.TopRight.X > _BottomRight.X) {
					_BottomRight.X = part.TopRight.X;
				}
				if (part.BottomLeft.X > _BottomRight.X) {
					_BottomRight.X = part.BottomLeft.X;
				}
				if (part.BottomRight.X > _BottomRight.X) {
					_BottomRight.X = part.BottomRight.X;
				}
				if (part.TopLeft.Y < _TopLeft.Y) {
					_TopLeft.Y = part.TopLeft.Y;
				}
				if (part.TopRight.Y < _TopLeft.Y) {
					_TopLeft.Y = part.TopRight.Y;
				}
				if (part.BottomLeft.Y < _TopLeft.Y) {
					_TopLeft.Y = part.BottomLeft.Y;
				}
				if (part.BottomRight.Y < _TopLeft.Y) {
					_TopLeft.Y = part.BottomRight.Y;
				}
				if (part.TopLeft.Y > _BottomRight.Y) {
					_BottomRight.Y = part.TopLeft.Y;
				}
				if (part.TopRight.Y > _BottomRight.Y) {
					_BottomRight.Y = part.TopRight.Y;
				}
				if (part.BottomLeft.Y > _BottomRight.Y) {
					_BottomRight.Y = part.BottomLeft.Y;
				}
				if (part.BottomRight.Y > _BottomRight.Y) {
					_BottomRight.Y = part.BottomRight.Y;
				}
			}
			_LineWidth = _BottomRight.X - _TopLeft.X;
			_LineHeight = _BottomRight.Y - _TopLeft.Y;
		}

		/// <summary>
		/// Used internally for modifying the lines after construction. Causes a recalculation of all values.
		/// </summary>
		/// <param name="lines">The list of lines to add for this BatchLine, there must be at least 2 elements in this list</param>
		internal void UpdateLines(List<Vector2> lines) {
			_OriginalPositions = lines;
			_BufferedTranslateMatrixInvalid = true;
		}

		/// <summary>
		/// Joins the start of this line to the end of the given line, adjusting the meeting corners of both lines.
		/// </summary>
		/// <param name="line">The line whose end this line is joined onto.</param>
		public void ConnectLine(BatchLine line) {
			if (line.DrawnPositions.Count == 0) {
				return;
			}
			var lastPart = line.DrawnPositions.Last();
			var nextPart = _DrawnPositions.First();
			var lastLine = lastPart.StartPosition - lastPart.EndPosition;
			var currentLine = nextPart.EndPosition - nextPart.StartPosition;
			lastLine.Normalize();
			currentLine.Normalize();
			var dotScalar = lastLine.X * currentLine.X + lastLine.Y * currentLine.Y;
			var angle = (float) Math.Atan2(lastLine.X * currentLine.Y - lastLine.Y * currentLine.X, dotScalar);
			if (angle < 0) {
				if (angle > -Math.PI / 2) {
					Vector2 intersectPoint;
					intersectPoint = GetIntersectionPoint(lastPart.TopLeft, lastPart.TopRight, nextPart.BottomRight, nextPart.BottomLeft);
					nextPart.BottomLeft = new Vector3(intersectPoint);
					lastPart.TopRight = new Vector3(intersectPoint);
					intersectPoint = GetIntersectionPoint(lastPart.BottomLeft, lastPart.BottomRight, nextPart.TopRight, nextPart.TopLeft);
					nextPart.TopLeft = new Vector3(intersectPoint);
					lastPart.BottomRight = new Vector3(intersectPoint);
				} else {
					Vector2 intersectPoint;
					intersectPoint = GetIntersectionPoint(lastPart.TopLeft, lastPart.TopRight, nextPart.TopRight, nextPart.TopLeft);
					nextPart.TopLeft = new Vector3(intersectPoint);
					lastPart.TopRight = new Vector3(intersectPoint);
					intersectPoint = GetIntersectionPoint(lastPart.BottomLeft, lastPart.BottomRight, nextPart.BottomRight, nextPart.BottomLeft);
					nextPart.BottomLeft = new Vector3(intersectPoint);
					lastPart.BottomRight = new Vector3(intersectPoint);
				}
			} else if (angle < Math.PI / 2) {
				Vector2 intersectPoint;
				intersectPoint = GetIntersectionPoint(lastPart.BottomLeft, lastPart.BottomRight, nextPart.TopRight, nextPart.TopLeft);
				nextPart.TopLeft = new Vector3(intersectPoint);
				lastPart.BottomRight = new Vector3(intersectPoint);
				intersectPoint = GetIntersectionPoint(lastPart.TopLeft, lastPart.TopRight, nextPart.BottomRight, nextPart.BottomLeft);
				nextPart.BottomLeft = new Vector3(intersectPoint);
				lastPart.TopRight = new Vector3(intersectPoint);
			} else {
				Vector2 intersectPoint;
				intersectPoint = GetIntersectionPoint(lastPart.BottomLeft, lastPart.BottomRight, nextPart.BottomRight, nextPart.BottomLeft);
				nextPart.BottomLeft = new Vector3(intersectPoint);
				lastPart.BottomRight = new Vector3(intersectPoint);
				intersectPoint = GetIntersectionPoint(lastPart.TopLeft, lastPart.TopRight, nextPart.TopRight, nextPart.TopLeft);
				nextPart.TopLeft = new Vector3(intersectPoint);
				lastPart.TopRight = new Vector3(intersectPoint);
			}
		}

		/// <summary>
		/// Appends the colour array for this Sprite. This is used internally to draw the <see cref="BatchLine">BatchLine</see>.
		/// </summary>
		/// <param name="colorArray">The color vertex buffer to append into.</param>
		/// <param name="position">The position in the buffer to start writing to.</param>
		public override void AppendToVBO_C(ref byte[] colorArray, ref int position) {
			for (var i = 0; i < _DrawnPositions.Count; i++) {
				for (var index = 0; index < 4; index++) {
					colorArray[position++] = (byte) (Colour.R * 255);
					colorArray[position++] = (byte) (Colour.G * 255);
					colorArray[position++] = (byte) (Colour.B * 255);
					colorArray[position++] = (byte) (Colour.A * 255);
				}
			}
		}

		/// <summary>
		/// Appends the texture co-ordinate array for this Sprite. This is used internally to draw the
		/// <see cref="BatchLine">BatchLine</see>.
		/// </summary>
		/// <param name="textureCoordinateArray">The Texture co-ordinate vertex buffer to append into.</param>
		/// <param name="position">The position in the buffer to start writing to.</param>
		public override void AppendToVBO_TC(ref float[] textureCoordinateArray, ref int position) {
			for (var i = 0; i < _DrawnPositions.Count; i++) {
				textureCoordinateArray[position++] = BaseQuad.Tex.SourceTlUvX;
				textureCoordinateArray[position++] = BaseQuad.Tex.SourceTlUvY;
				textureCoordinateArray[position++] = BaseQuad.Tex.SourceBlUvX;
				textureCoordinateArray[position++] = BaseQuad.Tex.SourceBlUvY;
				textureCoordinateArray[position++] = BaseQuad.Tex.SourceTrUvX;
				textureCoordinateArray[position++] = BaseQuad.Tex.SourceTrUvY;
				textureCoordinateArray[position++] = BaseQuad.Tex.SourceBrUvX;
				textureCoordinateArray[position++] = BaseQuad.Tex.SourceBrUvY;
			}
		}

		/// <summary>
		/// Appends the vertex array and index array for this Sprite. This is used internally to draw the
		/// <see cref="BatchLine">BatchLine</see>.
		/// </summary>
		/// <param name="vertexArray">The vertice vertex buffer to append into.</param>
		/// <param name="indexList">The Index buffer to append into.</param>
		/// <param name="vertPos">The position in the vertice array to start writing to.</param>
		/// <param name="indexPos">The position in the Index buffer to start writing to.</param>
		public override void AppendToVBO_VI(ref float[] vertexArray, ref ushort[] indexList, ref int vertPos, ref int indexPos) {
			for (var i = 0; i < _DrawnPositions.Count; i++) {
				var oldPos = vertPos;
				vertexArray[vertPos++] = _DrawnPositions[i].TopLeft.X;
				vertexArray[vertPos++] = _DrawnPositions[i].TopLeft.Y;
				vertexArray[vertPos++] = _DrawnPositions[i].BottomLeft.X;
				vertexArray[vertPos++] = _DrawnPositions[i].BottomLeft.Y;
				vertexArray[vertPos++] = _DrawnPositions[i].TopRight.X;
				vertexArray[vertPos++] = _DrawnPositions[i].TopRight.Y;
				vertexArray[vertPos++] = _DrawnPositions[i].BottomRight.X;
				vertexArray[vertPos++] = _DrawnPositions[i].BottomRight.Y;
				indexList[indexPos++] = (ushort) (oldPos / 2);
				indexList[indexPos++] = (ushort) (oldPos / 2 + 1);
				indexList[indexPos++] = (ushort) (oldPos / 2 + 2);
				indexList[indexPos++] = (ushort) (oldPos / 2 + 1);
				indexList[indexPos++] = (ushort) (oldPos / 2 + 3);
				indexList[indexPos++] = (ushort) (oldPos / 2 + 2);
			}
		}

		/// <summary>
		/// Determines if any part of the sprite is visible within the boundary given.
		/// </summary>
		/// <returns>True if any part of the sprite would be visible within the boundary.</returns>
		public override bool VisibleWithinBounds(int x, int y, int right, int bottom) {
			return _BottomRight.X >= x && _BottomRight.Y >= y && _TopLeft.X <= x + right && _TopLeft.Y <= y + bottom;
		}

		/// <summary>
		/// Meant to only be called by the <see cref="SpriteManager">SpriteManager / Renderer</see>. Returns if the Sprite should
		/// be drawn, as this calculation can be expensive base on the type of sprite.
		/// </summary>
		/// <param name="x">The X position on the screen that is the top left of the visible region.</param>
		/// <param name="y">The Y position on the screen that is the top left of the visible region.</param>
		/// <param name="right">The width of the visible region.</param>
		/// <param name="bottom">The height of the visible region.</param>
		/// <returns></returns>
		internal override bool InternalShouldDraw(int x, int y, int right, int bottom) {
			if (!Visible) {
				return false;
			}
			if (_SkipRender) {
				return false;
			}
			//if this line segment is too new to the right OR left side, we don't need to draw it as it wouldn't be visible anyway
			if (_TopLeft.X < x && _BottomRight.X < x) {
				return false;
			}
			if (_TopLeft.Y < y && _BottomRight.Y < y) {
				return false;
			}
			if (_TopLeft.X > right && _BottomRight.X > right) {
				return false;
			}
			if (_TopLeft.Y > bottom && _BottomRight.Y > bottom) {
				return false;
			}
			return true;
		}

		/// <summary>
		/// Set the Position in the game world, the position can be retrieved the same way.
		/// </summary>
		public override Vector2 Position {
			get => new Vector2(X, Y);
			set {
				base.Position = value;
				_BufferedTranslateMatrixInvalid = true;
			}
		}

		/// <summary>
		/// Returns the size of the BatchLine, Optionally scaled or unscaled.
		/// </summary>
		/// <param name="scaled">Get the size to be scaled to the current scale factor, optional.</param>
		/// <returns>The Sprites Height and Width.</returns>
		public override Vector2 GetSize(bool scaled = false) {
			UpdatePositions();
			if (!scaled) {
				return new Vector2(_LineWidth / _Scale.X, _LineHeight / _Scale.Y);
			}
			return new Vector2(_LineWidth, _LineHeight);
		}
	}
}
