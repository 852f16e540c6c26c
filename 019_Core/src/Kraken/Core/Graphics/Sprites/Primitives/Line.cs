/*
 * Draws a straight line as one quad: a rectangle of the line's length and thickness is laid along
 * the x-axis, turned to the line's direction, then scaled, rotated and moved to Position (the
 * start point) by the sprite's own settings. Lines are built directly or from layout XML, which
 * XMLToParsedPackage turns into keyed values that the package constructor reads back. UpdateLine
 * caches the four corners in _DrawnLine and recomputes only while _BufferedTranslateMatrixInvalid
 * is set. QuadValue and InternalShouldDraw refresh that cache, and the AppendToVBO methods copy
 * colours, texture coordinates, vertices and indices from it into caller-supplied buffers,
 * advancing the caller's positions.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Kraken.Core.Assets;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.ErrorManagement.Exceptions;
using OpenTK;

namespace Kraken.Core.Graphics.Sprites.Primitives
{
  public class Line : Sprite
  {
    #region Constants
    /// <summary>
    /// Stored as the package Type by XMLToParsedPackage so the parsed data is tagged as a line.
    /// </summary>
    internal const string PARSEDPACKAGENAME = "Line";

    /// <summary>
    /// The Default thickness for a line
    /// </summary>
    public const float DEFAULT_LINE_THICKNESS = 1f;

    #endregion
    #region Create and Destroy a Line

    /// <summary>
    /// The base sprite uses the "System/WhitePixel" texture, and the colour is written per vertex
    /// from Colour. Position is set to the start point and the invalid flag is raised so UpdateLine
    /// builds the corners at once.
    /// </summary>
    public Line(int z, Vector2 lineStart, Vector2 lineEnd, Colour col, float lineThickness = DEFAULT_LINE_THICKNESS) : base(z, "System/WhitePixel", 0f, 0f, true)
    {
      _LineThickness = lineThickness;
      _StartPosition = lineStart;
      _EndPosition = lineEnd;
      Position = _StartPosition;
      Colour = col;
      _BufferedTranslateMatrixInvalid = true;
      UpdateLine();
      Visible = true;
    }

    /// <summary>
    /// Reads the keyed values written by XMLToParsedPackage; each is unboxed with a (float) cast,
    /// so it must be a boxed float. Missing keys leave the defaults: thickness 1, positions (0,0).
    /// Unknown keys are ignored.
    /// </summary>
    public Line(ParsedPackage package) : base(package, false)
    {
      BaseQuad.Tex = TextureManager.GetWhitePixel();

      foreach (var parsedInfo in package.Values) {
        switch (parsedInfo.Item1) {
          case "StartX": {
              _StartPosition.X = (float)parsedInfo.Item2;
              break;
            }
          case "StartY": {
              _StartPosition.Y = (float)parsedInfo.Item2;
              break;
            }

          case "EndX": {
              _EndPosition.X = (float)parsedInfo.Item2;
              break;
            }
          case "EndY": {
              _EndPosition.Y = (float)parsedInfo.Item2;
              break;
            }
          case "LThickness": {
              _LineThickness = (float)parsedInfo.Item2;
              break;
            }
        }
      }

      Position = _StartPosition;
      // Equal points give a zero-length line whose direction UpdateLine could not normalize, so
      // the layout is rejected.
      if (_StartPosition == _EndPosition) {
        throw new BadLayoutXML("Start and End position cannot be the same");
      }
      _BufferedTranslateMatrixInvalid = true;
      UpdateLine();
    }

    #endregion
    #region Variables

    private readonly float _LineThickness = DEFAULT_LINE_THICKNESS;
    private readonly Vector2 _EndPosition;
    private readonly Vector2 _StartPosition;

    /// <summary>
    /// Screen-space corners after UpdateLine, read by the vertex upload and by culling.
    /// </summary>
    protected LinePart _DrawnLine;

    #endregion
    #region XML

    /// <summary>
    /// Adds StartPosition and EndPosition children (X and Y attributes) and LineThickness (element
    /// text) to the base sprite parse. Element names match case-insensitively, attribute names do
    /// not. Invariant culture makes "2.5" parse the same on every locale; e.g. &lt;StartPosition
    /// X="10" Y="20"/&gt; adds ("StartX", 10f) and ("StartY", 20f).
    /// </summary>
    public static ParsedPackage XMLToParsedPackage(XElement node)
    {
      var package = Sprite.XMLToParsedPackage(node);
      var values = new List<Tuple<string, object>>();

      var elements = node.Elements();
      foreach (var element in elements) {
        var name = element.Name.ToString().ToLowerInvariant();
        switch (name) {
          case "startposition": {
              if (!element.Attributes().Any()) {
                throw new BadLayoutXML("StartPosition needs an X and Y attribute");
              }
              values.Add(new Tuple<string, object>("StartX", float.Parse(element.Attribute("X").Value, NumberFormatInfo.InvariantInfo)));
              values.Add(new Tuple<string, object>("StartY", float.Parse(element.Attribute("Y").Value, NumberFormatInfo.InvariantInfo)));
              break;
            }
          case "endposition": {
              if (!element.Attributes().Any()) {
                throw new BadLayoutXML("EndPosition needs an X and Y attribute");
              }
              values.Add(new Tuple<string, object>("EndX", float.Parse(element.Attribute("X").Value, NumberFormatInfo.InvariantInfo)));
              values.Add(new Tuple<string, object>("EndY", float.Parse(element.Attribute("Y").Value, NumberFormatInfo.InvariantInfo)));
              break;
            }
          case "linethickness": {
              values.Add(new Tuple<string, object>("LThickness", float.Parse(element.Value, NumberFormatInfo.InvariantInfo)));
              break;
            }
        }
      }

      package.Type = PARSEDPACKAGENAME;
      package.Values.AddRange(values);
      return package;
    }

    #endregion
    public void UpdateLine()
    {
      if (!_BufferedTranslateMatrixInvalid) {
        return;
      }

      // Stage one lays the line flat with corners (0,0), (L,0), (L,T), (0,T) for length L and
      // thickness T, then turns them by the line's angle. With zeroedVec (1,0) the cross and dot
      // reduce to lineVec.Y and lineVec.X, so rad = atan2(dy, dx); e.g. start (0,0), end (3,4)
      // gives L = 5 and rad ≈ 0.927.
      var lineVec = _EndPosition - _StartPosition;
      var lineLength = lineVec.Length;
      var start = Vector3.Zero;
      var end = new Vector3(lineLength, 0, 0);
      var endOffset = new Vector3(lineLength, _LineThickness, 0);
      var leftOffset = new Vector3(0, _LineThickness, 0);
      lineVec.Normalize();
      var zeroedVec = new Vector2(1, 0);
      var dot = zeroedVec.X * lineVec.X + zeroedVec.Y * lineVec.Y;
      var rad = (float)Math.Atan2(zeroedVec.X * lineVec.Y - zeroedVec.Y * lineVec.X, dot);
      // Pivoting on (0, T/2), the midpoint of the start edge, turns the quad around its centreline
      // instead of its top-left corner.
      var rotationOrigin = new Vector3(0, _LineThickness / 2, 0);
      var fMatrix = Matrix4.Identity;
      // Angles within 1e-5 radians of zero skip the rotation, so a horizontal line keeps exact
      // corners.
      if (Math.Abs(rad) > 0.00001f) {
        fMatrix *= Matrix4.CreateTranslation(-rotationOrigin) * Matrix4.CreateRotationZ(rad) *
                   Matrix4.CreateTranslation(rotationOrigin);
      }

      _DrawnLine = new LinePart {
        TopLeft = Vector3.TransformPosition(start, fMatrix),
        TopRight = Vector3.TransformPosition(end, fMatrix),
        BottomRight = Vector3.TransformPosition(endOffset, fMatrix),
        BottomLeft = Vector3.TransformPosition(leftOffset, fMatrix)
      };

      // Extent between the two diagonal corners, the box the percent-based scale and rotation
      // origins refer to; for a horizontal line it is L by T, and it can be negative once the line
      // points left or up.
      var boundsW = _DrawnLine.BottomRight.X - _DrawnLine.TopLeft.X;
      var boundsH = _DrawnLine.BottomRight.Y - _DrawnLine.TopLeft.Y;

      fMatrix = Matrix4.Identity;
      // Stage two applies the sprite's scale, then its rotation, then the move to Position; OpenTK
      // multiplies row vectors, so the leftmost matrix acts first.
      if (Math.Abs(_Scale.X - 1) > 0.00001f || Math.Abs(_Scale.Y - 1) > 0.00001f) {
        var org = new Vector3(_ScaleOriginXPercent * boundsW, _ScaleOriginYPercent * boundsH, 0);
        fMatrix *= Matrix4.CreateTranslation(-org) * Matrix4.CreateScale(_Scale.X, _Scale.Y, 1) * Matrix4.CreateTranslation(org);
      }

      if (Math.Abs(_Rotation) > 0.00001f) {
        rotationOrigin = new Vector3(_RotationOriginXPercent * boundsW, _RotationOriginYPercent * boundsH, 0);
        fMatrix *= Matrix4.CreateTranslation(-rotationOrigin) * Matrix4.CreateRotationZ(_Rotation) *
                   Matrix4.CreateTranslation(rotationOrigin);
      }

      fMatrix *= Matrix4.CreateTranslation(new Vector3(X, Y, 0));
      _DrawnLine.TopLeft = Vector3.TransformPosition(_DrawnLine.TopLeft, fMatrix);
      _DrawnLine.TopRight = Vector3.TransformPosition(_DrawnLine.TopRight, fMatrix);
      _DrawnLine.BottomRight = Vector3.TransformPosition(_DrawnLine.BottomRight, fMatrix);
      _DrawnLine.BottomLeft = Vector3.TransformPosition(_DrawnLine.BottomLeft, fMatrix);

      // Clearing the flag makes later calls return at once until it is raised again.
      _BufferedTranslateMatrixInvalid = false;
    }

    #region Vertex Buffered Object
    /// <summary>
    /// Writes the same RGBA for all four corners, scaling each channel by 255 (1.0 becomes 255), 16
    /// bytes in all, and advances position by 16.
    /// </summary>
    public override void AppendToVBO_C(ref byte[] colorArray, ref int position)
    {
      var arrayOffset = 0;
      for (var vert = 0; vert < 4; vert++) {
        colorArray[position + arrayOffset++] = (byte)(Colour.R * 255);
        colorArray[position + arrayOffset++] = (byte)(Colour.G * 255);
        colorArray[position + arrayOffset++] = (byte)(Colour.B * 255);
        colorArray[position + arrayOffset++] = (byte)(Colour.A * 255);
      }

      position += arrayOffset;
    }

    /// <summary>
    /// Eight zeros, a (0,0) coordinate per corner, so every corner samples the same spot of the
    /// white-pixel texture.
    /// </summary>
    public override void AppendToVBO_TC(ref float[] textureCoordinateArray, ref int position)
    {
      textureCoordinateArray[position++] = 0;
      textureCoordinateArray[position++] = 0;
      textureCoordinateArray[position++] = 0;
      textureCoordinateArray[position++] = 0;
      textureCoordinateArray[position++] = 0;
      textureCoordinateArray[position++] = 0;
      textureCoordinateArray[position++] = 0;
      textureCoordinateArray[position++] = 0;
    }

    /// <summary>
    /// Two floats per vertex in the order TL, BL, TR, BR, so the first vertex number is
    /// startVertPos / 2. Triangles are TL-BL-TR and BL-BR-TR; e.g. vertPos 8 gives indices
    /// 4,5,6,5,7,6. Indices are ushort, so vertex numbers above 65535 wrap.
    /// </summary>
    public override void AppendToVBO_VI(ref float[] vertexArray, ref ushort[] indexList, ref int vertPos, ref int indexPos)
    {
      var startVertPos = vertPos;
      var vertOffset = 0;

      vertexArray[vertPos + vertOffset++] = _DrawnLine.TopLeft.X;
      vertexArray[vertPos + vertOffset++] = _DrawnLine.TopLeft.Y;
      vertexArray[vertPos + vertOffset++] = _DrawnLine.BottomLeft.X;
      vertexArray[vertPos + vertOffset++] = _DrawnLine.BottomLeft.Y;
      vertexArray[vertPos + vertOffset++] = _DrawnLine.TopRight.X;
      vertexArray[vertPos + vertOffset++] = _DrawnLine.TopRight.Y;
      vertexArray[vertPos + vertOffset++] = _DrawnLine.BottomRight.X;
      vertexArray[vertPos + vertOffset++] = _DrawnLine.BottomRight.Y;
      vertPos += vertOffset;

      var arrayOffset = 0;
      indexList[indexPos + arrayOffset++] = (ushort)(startVertPos / 2);
      indexList[indexPos + arrayOffset++] = (ushort)(startVertPos / 2 + 1);
      indexList[indexPos + arrayOffset++] = (ushort)(startVertPos / 2 + 2);
      indexList[indexPos + arrayOffset++] = (ushort)(startVertPos / 2 + 1);
      indexList[indexPos + arrayOffset++] = (ushort)(startVertPos / 2 + 3);
      indexList[indexPos + arrayOffset++] = (ushort)(startVertPos / 2 + 2);
      indexPos += arrayOffset;
    }
    #endregion
    #region InternalChecks
    /// <summary>
    /// Refreshes the corners and reports one quad, matching the 4 vertices and 6 indices this
    /// sprite writes.
    /// </summary>
    public override int QuadValue()
    {
      UpdateLine();
      return 1;
    }

    /// <summary>
    /// Always true; the corner-based test is in InternalShouldDraw.
    /// </summary>
    public override bool VisibleWithinBounds(int x, int y, int right, int bottom) => true;

    /// <summary>
    /// Disposed or skipped lines are not drawn, and rotated lines always are. Otherwise the line is
    /// culled only when both diagonal corners, TopLeft and BottomRight, lie past the same edge;
    /// e.g. with x = 0, corner X values -5 and -1 cull, while -5 and 3 draw.
    /// </summary>
    internal override bool InternalShouldDraw(int x, int y, int right, int bottom)
    {
      if (_Disposed) {
        return false;
      }

      if (_SkipRender) {
        return false;
      }

      UpdateLine();

      if (Math.Abs(_Rotation) > 0.00001f) {
        return true;
      }

      if (_DrawnLine.TopLeft.X < x && _DrawnLine.BottomRight.X < x) {
        return false;
      }

      if (_DrawnLine.TopLeft.Y < y && _DrawnLine.BottomRight.Y < y) {
        return false;
      }

      if (_DrawnLine.TopLeft.X > right && _DrawnLine.BottomRight.X > right) {
        return false;
      }

      if (_DrawnLine.TopLeft.Y > bottom && _DrawnLine.BottomRight.Y > bottom) {
        return false;
      }

      return true;
    }
    #endregion
  }
}
