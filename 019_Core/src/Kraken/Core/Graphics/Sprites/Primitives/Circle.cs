/*
 * Draws a filled circle as a fan of triangles around the sprite's position. Each constructor
 * precomputes _SegmentCount rim offsets relative to the centre, starting at the top (0, -radius)
 * and stepping clockwise on a y-down screen. The package constructor reads radius and segment
 * count from a ParsedPackage that XMLToParsedPackage builds from layout XML. The three AppendToVBO
 * methods each write one 4-vertex group per segment, and QuadValue reports that same count, so the
 * colour, texture-coordinate and vertex/index data stay aligned. InternalShouldDraw and
 * VisibleWithinBounds test the circle's bounding square against a rectangle.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Linq;
using Kraken.Core.Assets;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.ErrorManagement.Exceptions;
using OpenTK;

namespace Kraken.Core.Graphics.Sprites.Primitives
{
  /// <summary>
  /// A filled circle sprite
  /// </summary>
  public class Circle : Sprite
  {
    #region Constants
    /// <summary>
    /// Written into package.Type by XMLToParsedPackage to tag the package as a circle.
    /// </summary>
    internal const string PARSEDPACKAGENAME = "Circle";

    /// <summary>
    /// The default number of segments for Circles
    /// 
    /// Currently set at 16(should be a good number for most circles)
    /// </summary>
    private const int DEFAULT_SEGMENTS = 16;


    #endregion
    #region Create and Destroy a Circle

    /// <summary>
    /// Creates a Circle Sprite with the set radius
    /// </summary>
    /// <param name="z"></param>
    /// <param name="center"></param>
    /// <param name="radius"></param>
    /// <param name="col"></param>
    /// <param name="segments"></param>
    public Circle(int z, Vector2 center, float radius, Colour col, int segments = DEFAULT_SEGMENTS) : base(z, "System/WhitePixel", 0f, 0f, true)
    {
      _SegmentCount = segments;
      _Radius = radius;
      Position = center;
      // With the default 16 segments, i = 4 gives angle π/2 and the offset (radius, 0). A segment
      // count of 0 leaves the array empty, and every AppendToVBO method then writes nothing.
      _Points = new Vector2[_SegmentCount];
      for (var i = 0; i < _SegmentCount; i++) {
        _Points[i] = new Vector2((float)Math.Sin((float)i / _SegmentCount * (Math.PI * 2)) * radius,
          -(float)Math.Cos((float)i / _SegmentCount * (Math.PI * 2)) * radius);
      }

      Colour = col;
      Visible = true;
    }

    /// <summary>
    /// Values missing from the package keep their defaults: the segment count falls back to 16 from
    /// its field initializer, and a missing radius stays 0, which puts every rim point on the
    /// centre.
    /// </summary>
    public Circle(ParsedPackage package) : base(package, false)
    {
      // The texture is always the white pixel, whatever the package says.
      SetTexture("System/WhitePixel");
      foreach (var parsedInfo in package.Values) {
        switch (parsedInfo.Item1) {
          case "Radius": {
              // These unboxing casts expect the types XMLToParsedPackage stores (float for Radius,
              // int for NumSegs). Any other boxed type throws InvalidCastException.
              _Radius = (float)parsedInfo.Item2;
              break;
            }
          case "NumSegs": {
              _SegmentCount = (int)parsedInfo.Item2;
              break;
            }
        }
      }

      // The points are built after the loop so they use the final radius and segment count,
      // whatever order the values arrive in.
      _Points = new Vector2[_SegmentCount];
      for (var i = 0; i < _SegmentCount; i++) {
        _Points[i] = new Vector2((float)Math.Sin((float)i / _SegmentCount * (Math.PI * 2)) * _Radius,
          -(float)Math.Cos((float)i / _SegmentCount * (Math.PI * 2)) * _Radius);
      }
    }

    #endregion
    #region Variables
    private readonly float _Radius;
    private readonly int _SegmentCount = DEFAULT_SEGMENTS;
    protected Vector2[] _Points;
    #endregion
    #region XML
    public static ParsedPackage XMLToParsedPackage(XElement node)
    {
      var package = Sprite.XMLToParsedPackage(node);
      var values = new List<Tuple<string, object>>();

      var elements = node.Elements();
      foreach (var element in elements) {
        // Names are lower-cased, so <Radius> and <radius> both match. Elements with other names
        // are ignored here.
        var name = element.Name.ToString().ToLowerInvariant();
        switch (name) {
          case "numbersegments": {
              // Invariant culture makes "2.5" parse the same on any machine locale. Non-numeric
              // text throws from Parse.
              values.Add(new Tuple<string, object>("NumSegs", int.Parse(element.Value, NumberFormatInfo.InvariantInfo)));
              break;
            }
          case "radius": {
              values.Add(new Tuple<string, object>("Radius", float.Parse(element.Value, NumberFormatInfo.InvariantInfo)));
              break;
            }
        }
      }

      package.Type = PARSEDPACKAGENAME;

      package.Values.AddRange(values);

      return package;
    }
    #endregion
    #region Vertex Buffered Object
    /// <summary>
    /// Each segment writes 4 vertices × RGBA = 16 bytes, so position advances by 16 × _SegmentCount
    /// in all. Channels are scaled from 0..1 to a byte with truncation, for example 0.5 → 127.
    /// </summary>
    public override void AppendToVBO_C(ref byte[] colorArray, ref int position)
    {
      for (var i = 0; i < _SegmentCount; i++) {
        var arrayOffset = 0;
        for (var vert = 0; vert < 4; vert++) {
          colorArray[position + arrayOffset++] = (byte)(Colour.R * 255);
          colorArray[position + arrayOffset++] = (byte)(Colour.G * 255);
          colorArray[position + arrayOffset++] = (byte)(Colour.B * 255);
          colorArray[position + arrayOffset++] = (byte)(Colour.A * 255);
        }

        position += arrayOffset;
      }
    }

    /// <summary>
    /// Each segment writes 8 zero floats (4 vertices × u,v), so every vertex samples the same
    /// texture coordinate.
    /// </summary>
    public override void AppendToVBO_TC(ref float[] textureCoordinateArray, ref int position)
    {
      for (var i = 0; i < _SegmentCount; i++) {
        textureCoordinateArray[position++] = 0;
        textureCoordinateArray[position++] = 0;
        textureCoordinateArray[position++] = 0;
        textureCoordinateArray[position++] = 0;
        textureCoordinateArray[position++] = 0;
        textureCoordinateArray[position++] = 0;
        textureCoordinateArray[position++] = 0;
        textureCoordinateArray[position++] = 0;
      }
    }

    /// <summary>
    /// Each segment writes 4 (x, y) vertices: the centre, rim point i, rim point i+1, and a fourth
    /// at absolute (0, 0) that no index refers to.
    /// </summary>
    public override void AppendToVBO_VI(ref float[] vertexArray, ref ushort[] indexList, ref int vertPos, ref int indexPos)
    {
      for (var i = 0; i < _SegmentCount; i++) {
        var startVertPos = vertPos;
        var vertOffset = 0;

        var point1 = _Points[i];
        // The last segment wraps back to point 0 so the rim closes.
        var point2 = i == _SegmentCount - 1 ? _Points[0] : _Points[i + 1];

        vertexArray[vertPos + vertOffset++] = X;
        vertexArray[vertPos + vertOffset++] = Y;
        vertexArray[vertPos + vertOffset++] = X + point1.X;
        vertexArray[vertPos + vertOffset++] = Y + point1.Y;
        vertexArray[vertPos + vertOffset++] = X + point2.X;
        vertexArray[vertPos + vertOffset++] = Y + point2.Y;
        vertexArray[vertPos + vertOffset++] = 0;
        vertexArray[vertPos + vertOffset++] = 0;
        vertPos += vertOffset;

        var arrayOffset = 0;
        // vertPos counts floats, two per vertex, so dividing by 2 gives the vertex index. With
        // vertPos 0 the indices are 0,1,2 then 0,2,1, and the next segment starts at vertex 4. The
        // two triangles use the same vertices in opposite winding order.
        indexList[indexPos + arrayOffset++] = (ushort)(startVertPos / 2);
        indexList[indexPos + arrayOffset++] = (ushort)(startVertPos / 2 + 1);
        indexList[indexPos + arrayOffset++] = (ushort)(startVertPos / 2 + 2);
        indexList[indexPos + arrayOffset++] = (ushort)(startVertPos / 2);
        indexList[indexPos + arrayOffset++] = (ushort)(startVertPos / 2 + 2);
        indexList[indexPos + arrayOffset++] = (ushort)(startVertPos / 2 + 1);
        indexPos += arrayOffset;
      }
    }
    #endregion
    #region InternalChecks
    internal override bool InternalShouldDraw(int x, int y, int right, int bottom)
    {
      if (!Visible) {
        return false;
      }

      if (_SkipRender) {
        return false;
      }

      // The circle is culled only when its bounding square lies wholly outside. For example, with
      // x = 100, centre X = 80 and radius 10, 90 < 100, so it is culled. Here right and bottom are
      // compared as edge coordinates.
      if (GetCenterPosition().X - _Radius < x && GetCenterPosition().X + _Radius < x) {
        return false;
      }

      if (GetCenterPosition().Y - _Radius < y && GetCenterPosition().Y + _Radius < y) {
        return false;
      }

      if (GetCenterPosition().X - _Radius > right && GetCenterPosition().X + _Radius > right) {
        return false;
      }

      if (GetCenterPosition().Y - _Radius > bottom && GetCenterPosition().Y + _Radius > bottom) {
        return false;
      }

      return true;
    }

    public override bool VisibleWithinBounds(int x, int y, int right, int bottom)
    {
      // Here right and bottom are added to x and y, so they act as width and height. A square that
      // only touches an edge still counts as visible.
      if (GetCenterPosition().X + _Radius >= x && GetCenterPosition().Y + _Radius >= y &&
          GetCenterPosition().X - _Radius <= x + right && GetCenterPosition().Y - _Radius <= y + bottom) {
        return true;
      }

      return false;
    }
    #endregion
    /// <summary>
    /// Equals the number of 4-vertex groups each AppendToVBO method writes.
    /// </summary>
    public override int QuadValue() => _SegmentCount;
  }
}
