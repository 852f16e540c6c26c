/*
 * Draws a circle, white or textured, as a fan of 32 wedges whose swept portion can be animated.
 * _CirclePoints holds 33 rim offsets running clockwise from the top, the last repeating the first.
 * CalculateUvs maps these offsets onto the texture's source rectangle. UpdateSegments rewrites
 * them so that only the first _ActiveFillAmount fraction of the circle has area, collapsing the
 * rest onto the centre. SetFillPercentage sets a target, and Update eases _ActiveFillAmount toward
 * it, rebuilding the points at each step. _CirclePoints is locked while points are rewritten, read
 * for UVs, or copied into the vertex buffer.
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
  public class Pie : Sprite
  {
    #region Constants
    internal const string PARSEDPACKAGENAME = "Pie";

    /// <summary>
    /// The number of wedges. Point loops run to &lt;= NUM_POINTS, so the lists hold NUM_POINTS + 1
    /// entries.
    /// </summary>
    protected const int NUM_POINTS = 32;
    #endregion
    public Pie(string referenceName, float radius, Texture texture = null) : base(false, referenceName)
    {
      Radius = radius;
      // Without a texture argument, the white pixel is used.
      BaseQuad.Tex = texture ?? TextureManager.GetTexture("System/WhitePixel", true);
      // i = NUM_POINTS gives angle 2π, repeating the top point so the last wedge closes the
      // circle.
      for (var i = 0; i <= NUM_POINTS; i++) {
        var angle = i / (float)NUM_POINTS * (float)(Math.PI * 2);
        var x = (float)(Math.Sin(angle) * Radius);
        var y = (float)(-(Math.Cos(angle) * Radius));
        _CirclePoints.Add(new Vector2(x, y));
      }

      // Setting _FillChanged makes the first Update settle the fill. With both fill amounts at
      // their 0.5 default, that first Update snaps and clears the flag.
      _FillChanged = true;
      // UVs are computed before UpdateSegments runs, while the points still form the full circle.
      CalculateUvs();
      UpdateSegments();
      UpdateResume();
    }

    public Pie(ParsedPackage package) : base(package, true)
    {
      if (BaseQuad.Tex == null) {
        BaseQuad.Tex = TextureManager.GetWhitePixel();
      }

      foreach (var parsedInfo in package.Values) {
        switch (parsedInfo.Item1) {
          case "FPercent": {
              // SetFillPercentage only stores fields, so it works even if FPercent comes before
              // Radius in the package.
              SetFillPercentage((float)parsedInfo.Item2);
              break;
            }
          case "Radius": {
              Radius = (float)parsedInfo.Item2;
              break;
            }
        }
      }

      // A package without a Radius entry leaves 0 here, which fails this check and throws
      // BadLayoutXML.
      if (Math.Abs(Radius) < 1.17549435e-38f) {
        throw new BadLayoutXML("Radius needs to be set");
      }

      for (var i = 0; i <= NUM_POINTS; i++) {
        var angle = i / (float)NUM_POINTS * (float)(Math.PI * 2);
        var x = (float)(Math.Sin(angle) * Radius);
        var y = (float)(-(Math.Cos(angle) * Radius));
        _CirclePoints.Add(new Vector2(x, y));
      }
      _FillChanged = true;
      CalculateUvs();
      UpdateSegments();
    }

    public override Texture Texture {
      get => base.Texture;
      set {
        base.Texture = value;
        // Skips the recompute until a constructor has filled the list, because CalculateUvs
        // indexes entries 0..NUM_POINTS.
        if (_CirclePoints.Count > 0) {
          CalculateUvs();
        }
      }
    }

    /// <summary>
    /// Maps each offset's range -Radius..Radius to 0..1 across the source rectangle. For example,
    /// the top point (0, -R) gives (0.5, 0), the middle of the top edge. It uses the current
    /// positions, so points that UpdateSegments has collapsed map to _MidUv.
    /// </summary>
    protected virtual void CalculateUvs()
    {
      lock (_CirclePoints) {
        _CircleUvs.Clear();
        var texCoordDif = new Vector2(BaseQuad.Tex.SourceTrUvX - BaseQuad.Tex.SourceTlUvX,
          BaseQuad.Tex.SourceBlUvY - BaseQuad.Tex.SourceTlUvY);
        _MidUv = new Vector2(BaseQuad.Tex.SourceTlUvX + texCoordDif.X / 2f, BaseQuad.Tex.SourceTlUvY + texCoordDif.Y / 2f);
        var putVals = 2 * Radius;
        for (var i = 0; i <= NUM_POINTS; i++) {
          var percentX = (Radius + _CirclePoints[i].X) / putVals;
          var percentY = (Radius + _CirclePoints[i].Y) / putVals;
          var point = new Vector2(BaseQuad.Tex.SourceTlUvX + texCoordDif.X * percentX, BaseQuad.Tex.SourceTlUvY + texCoordDif.Y * percentY);
          _CircleUvs.Add(point);
        }
      }
    }

    #region Variables
    /// <summary>
    /// The fraction of the circle currently swept. Update moves it toward _TargetFillAmount.
    /// </summary>
    protected float _ActiveFillAmount = 0.5f;
    protected List<Vector2> _CirclePoints = new List<Vector2>();
    protected List<Vector2> _CircleUvs = new List<Vector2>();
    protected float _TargetFillAmount = 0.5f;
    internal readonly float Radius;
    /// <summary>
    /// The easing rate per second used by Update.
    /// </summary>
    public float InterpolationSpeed = 6.25f;
    protected Vector2 _MidUv;
    /// <summary>
    /// True while the active amount may still differ from the target. Update does nothing while it
    /// is false.
    /// </summary>
    protected bool _FillChanged;
    #endregion
    #region XML
    public static ParsedPackage XMLToParsedPackage(XElement node)
    {
      var package = Sprite.XMLToParsedPackage(node);
      var values = new List<Tuple<string, object>>();

      var elements = node.Elements();
      foreach (var element in elements) {
        var name = element.Name.ToString().ToLowerInvariant();
        switch (name) {
          case "fillpercentage": {
              values.Add(new Tuple<string, object>("FPercent", float.Parse(element.Value, NumberFormatInfo.InvariantInfo)));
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
    #region Fill Amount
    public float FillPercentage => _TargetFillAmount;

    public override void Update(TimeSpan timeSinceUpdate)
    {
      if (!_FillChanged) {
        return;
      }

      var dif = _TargetFillAmount - _ActiveFillAmount;
      if (Math.Abs(dif) > 0.001) {
        // Each step closes gap × speed × seconds of the distance. For example, a gap of 0.5 at
        // 6.25 over 0.016 s adds 0.05. Once the gap is within 0.001, the amount snaps to the
        // target, the points are rebuilt once more, and the flag is cleared.
        _ActiveFillAmount += dif * InterpolationSpeed * (float)timeSinceUpdate.TotalSeconds;
        UpdateSegments();
      }
      else {
        _ActiveFillAmount = _TargetFillAmount;
        UpdateSegments();
        _FillChanged = false;
      }
    }

    public void SetFillPercentage(float fill)
    {
      // The input is clamped, then stored as 1 - fill. For example, 0.25 stores 0.75, so Update
      // ends up sweeping three quarters of the circle.
      fill = UsefulThings.Clamp(fill, 0f, 1f);
      _TargetFillAmount = 1 - fill;
      _FillChanged = true;
    }
    #endregion
    #region Stencil
    /// <summary>
    /// Returns 32, matching the wedges the AppendToVBO methods write, collapsed ones included.
    /// </summary>
    public override int QuadValue() => _CirclePoints.Count - 1;
    #endregion
    #region VBO
    public override void AppendToVBO_C(ref byte[] colorArray, ref int position)
    {
      for (var j = 0; j < _CirclePoints.Count - 1; j++) {
        for (var vert = 0; vert < 4; vert++) {
          // Colour is multiplied by BaseQuad.Colour. For example, 1.0 × 0.5 × 255 truncates to
          // 127. Each wedge takes 16 bytes.
          colorArray[position++] = (byte)(Colour.R * BaseQuad.Colour.R * 255);
          colorArray[position++] = (byte)(Colour.G * BaseQuad.Colour.G * 255);
          colorArray[position++] = (byte)(Colour.B * BaseQuad.Colour.B * 255);
          colorArray[position++] = (byte)(Colour.A * BaseQuad.Colour.A * 255);
        }
      }
    }

    public override void AppendToVBO_TC(ref float[] textureCoordinateArray, ref int position)
    {
      for (var i = 0; i < _CirclePoints.Count - 1; i++) {
        // Each wedge gets the UVs of rim i, rim i+1, the texture centre, and a zero pair for the
        // fourth vertex.
        textureCoordinateArray[position++] = _CircleUvs[i].X;
        textureCoordinateArray[position++] = _CircleUvs[i].Y;
        textureCoordinateArray[position++] = _CircleUvs[i + 1].X;
        textureCoordinateArray[position++] = _CircleUvs[i + 1].Y;
        textureCoordinateArray[position++] = _MidUv.X;
        textureCoordinateArray[position++] = _MidUv.Y;
        textureCoordinateArray[position++] = 0;
        textureCoordinateArray[position++] = 0;
      }
    }

    public override void AppendToVBO_VI(ref float[] vertexArray, ref ushort[] indexList, ref int vertPos, ref int indexPos)
    {
      // The lock keeps UpdateSegments from rewriting points halfway through the copy. Each wedge
      // is rim i, rim i+1, the centre, and (0, 0).
      lock (_CirclePoints) {
        for (var i = 0; i < _CirclePoints.Count - 1; i++) {
          var vertStart = vertPos;
          vertexArray[vertPos++] = X + _CirclePoints[i].X;
          vertexArray[vertPos++] = Y + _CirclePoints[i].Y;
          vertexArray[vertPos++] = X + _CirclePoints[i + 1].X;
          vertexArray[vertPos++] = Y + _CirclePoints[i + 1].Y;
          vertexArray[vertPos++] = X;
          vertexArray[vertPos++] = Y;
          vertexArray[vertPos++] = 0;
          vertexArray[vertPos++] = 0;
          // vertStart / 2 is the vertex index. Both triangles repeat the same three vertices in
          // the same order, and the fourth vertex is never indexed.
          indexList[indexPos++] = (ushort)(vertStart / 2);
          indexList[indexPos++] = (ushort)(vertStart / 2 + 1);
          indexList[indexPos++] = (ushort)(vertStart / 2 + 2);
          indexList[indexPos++] = (ushort)(vertStart / 2);
          indexList[indexPos++] = (ushort)(vertStart / 2 + 1);
          indexList[indexPos++] = (ushort)(vertStart / 2 + 2);
        }
      }
    }
    #endregion
    #region Internal Check
    /// <summary>
    /// Here right and bottom are treated as extents added to x and y.
    /// </summary>
    public override bool VisibleWithinBounds(int x, int y, int right, int bottom) => GetCenterPosition().X + Radius >= x &&
                                                                                    GetCenterPosition().Y + Radius >= y &&
                                                                                    GetCenterPosition().X - Radius <= x + right &&
                                                                                    GetCenterPosition().Y - Radius <= y + bottom;

    internal override bool InternalShouldDraw(int x, int y, int right, int bottom)
    {
      if (!Visible) {
        return false;
      }

      if (_SkipRender) {
        return false;
      }

      // This uses the same bounding-square culling as Circle, with right and bottom treated as
      // edge coordinates.
      if (GetCenterPosition().X - Radius < x && GetCenterPosition().X + Radius < x) {
        return false;
      }

      if (GetCenterPosition().Y - Radius < y && GetCenterPosition().Y + Radius < y) {
        return false;
      }

      if (GetCenterPosition().X - Radius > right && GetCenterPosition().X + Radius > right) {
        return false;
      }

      if (GetCenterPosition().Y - Radius > bottom && GetCenterPosition().Y + Radius > bottom) {
        return false;
      }

      return true;
    }
    #endregion
    #region sprite Code

    /// <summary>
    /// activeSection = active × 32, and cutoff is its ceiling. For example, 0.7 gives 22.4, so
    /// cutoff is 23. Points 1..22 keep their own angles, and point 23 sits at 22.4/32 × 2π, making
    /// the last wedge partial. Points 24..32 collapse to the centre, so their wedges have no area.
    /// An active amount of 0 collapses every point but 0, and 1 restores the full circle.
    /// </summary>
    private void UpdateSegments()
    {
      lock (_CirclePoints) {
        var activeSection = _ActiveFillAmount * NUM_POINTS;
        // Point 0 is always reset to the top, (0, -Radius).
        var firstPoint = new Vector2((float)(0 + (Math.Sin(0) * Radius)), (float)(0 - (Math.Cos(0) * Radius)));
        _CirclePoints[0] = firstPoint;
        var cutoff = (int)Math.Ceiling(activeSection);
        for (var j = 1; j < _CirclePoints.Count; j++) {
          var position = _CirclePoints[j];
          if (j > cutoff) {
            position.X = 0;
            position.Y = 0;
          }
          else {
            var angle = j / (float)NUM_POINTS * (float)(Math.PI * 2);
            if (j == cutoff) {
              angle = activeSection / NUM_POINTS * (float)(Math.PI * 2);
            }
            position.X = (float)(0 + (Math.Sin(angle) * Radius));
            position.Y = (float)(0 - (Math.Cos(angle) * Radius));
          }
          // Vector2 is a struct and the list indexer returns a copy, so the changed value must be
          // written back.
          _CirclePoints[j] = position;
        }
      }
    }
    #endregion
  }
}
