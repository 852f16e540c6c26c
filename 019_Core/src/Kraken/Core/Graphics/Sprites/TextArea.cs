/*
 * Shows wrapped text inside a fixed viewport and lets the user scroll it vertically by dragging
 * with the mouse. The text is anchored to a private moving container, and clipping is set to the
 * bounds of the original container, so moving the inner container's Y scrolls the visible text.
 * The mouse handlers only record the press state and the target pointer position. Update then
 * eases the container toward that target each frame, springs it back when it is pulled past either
 * edge, and keeps gliding after release. GenerateQuads lays out glyphs once per string change and
 * re-applies alignment, rotation and scale whenever the transform is invalidated.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Kraken.Core.Assets;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.Events;
using Kraken.Core.Events;
using Kraken.Core.Layout;
using OpenTK;
using Sbatman.Serialize;

using System.Xml.Linq;

namespace Kraken.Core.Graphics.Sprites
{
    /// <summary>
    ///     A TextPrinter that includes scrolling to allow larger bodies of text to be displayed at once
    /// </summary>
    public class TextArea : TextPrinter
    {
        #region Constants

        /// <summary>
        /// Type tag that XMLToParsedPackage stamps on packages built for this class.
        /// </summary>
        internal const string PARSEDPACKAGENAME = "TextArea";

        /// <summary>
        ///     amount the mouse must move in the Y axis before it's moving the list
        /// </summary>
        private const float MOUSE_MOVE_MARGIN = 10f;

        /// <summary>
        /// After release, each Update adds this fraction of the last frame's step to the target, so
        /// the glide decays geometrically instead of stopping dead.
        /// </summary>
        private const float GLIDE_SPEED = 0.75f;

        #endregion
        #region Data

        /// <summary>
        /// Extra space kept below the last line when the text is snapped back from overscrolling
        /// past the bottom.
        /// </summary>
        private readonly float _BottomPadding;
        /// <summary>
        /// Fraction of the remaining distance between target and eased position covered per Update;
        /// 0.1 closes 10% of the gap each frame.
        /// </summary>
        private readonly float _ListMovementSpeed = 0.1f;

        /// <summary>
        ///     The original container that defines the location of this TextArea before it was mouse clipped
        /// </summary>
        private readonly Container _OriginalContainer;
        /// <summary>
        /// Set while springing back from an edge; suppresses the glide, and is cleared only on a
        /// new press inside the area or when the text fits the viewport.
        /// </summary>
        private bool _IsBouncing;
        private bool _MouseIsDown;


        /// <summary>
        /// Becomes true once a drag passes MOUSE_MOVE_MARGIN, and stays true after release until
        /// the next press.
        /// </summary>
        private bool _MouseMoved;
        /// <summary>
        /// Eased pointer position; Update moves it by the same step as the container, so it moves
        /// in lockstep with the container's Y.
        /// </summary>
        private Vector2 _PreviousMousePosition;
        /// <summary>
        /// Where the eased position is heading: the live pointer while dragging, or an edge or
        /// glide target after release.
        /// </summary>
        private Vector2 _TargetMousePosition;

        /// <summary>
        /// Inner container the text anchors to; its Y offset relative to _OriginalContainer is the
        /// current scroll amount.
        /// </summary>
        private Container _TextContainer;

        #endregion
        #region Constructors

        /// <inheritdoc />
        /// <summary>
        ///     The constructor to call when creating a TextArea in code
        /// </summary>
        /// <param name="zValue">The z value of this renderable</param>
        /// <param name="textContainer">The container this TextArea will work within</param>
        /// <param name="fontPackageName">The name of the font package to use</param>
        /// <param name="anchorPrefix">
        ///     The prefix that will be put before the wrapped container, this must be unique in the
        ///     entire application
        /// </param>
        /// <param name="movementSpeed">The speed this list will respond to mouse movements</param>
        /// <param name="bottomPadding">The amount of padding to leave at the bottom of the list during and after glide</param>
        public TextArea(int zValue, Container textContainer, string fontPackageName,
            string anchorPrefix, float movementSpeed = 0.1f, float bottomPadding = 0f) :
            base(zValue, fontPackageName, null)
        {
            // The moving container starts as an exact copy of the viewport's rectangle, so the
            // initial scroll offset is zero.
            _OriginalContainer = textContainer;
            _TextContainer =
                new Container(anchorPrefix + "MovingContainer", textContainer.X, textContainer.Y,
                    textContainer.Width, textContainer.Height);
            ParentAnchor = _TextContainer.TopLeftAnchor;
            _ListMovementSpeed = movementSpeed;
            // Clipping stays on the original rectangle, so text moved outside the viewport is
            // hidden; coordinates are truncated to int.
            SetClipperBounds((int) textContainer.X, (int) textContainer.Y, (int) textContainer.Width,
                (int) textContainer.Height);
            SetClipperState(true);
            _MouseIsDown = false;
            _BottomPadding = bottomPadding;
            EventsService.HookEvent(Defined.Input.MousePressed, OnMousePressed);
            EventsService.HookEvent(Defined.Input.MouseMoved, OnMouseMoved);
            EventsService.HookEvent(Defined.Input.MouseReleased, OnMouseReleased);
            UpdateResume();
        }

        /// <inheritdoc />
        /// <summary>
        ///     The constructor called when loading From a Package or Json
        /// </summary>
        /// <param name="package"></param>
        public TextArea(ParsedPackage package) : base(package, true)
        {
            // Starts empty so a package with no APrefix entry fails the check below.
            var anchorPrefix = string.Empty;
            // Keys and value types match what XMLToParsedPackage writes (strings for Container and
            // APrefix, floats for the others); other keys are ignored here.
            foreach (var pair in package.Values)
                switch (pair.Item1)
                {
                    case "Container":
                        _OriginalContainer = Container.GetContainerByName((string) pair.Item2);
                        break;
                    case "MSpeed":
                        _ListMovementSpeed = (float) pair.Item2;
                        break;
                    case "BPadding":
                        _BottomPadding = (float) pair.Item2;
                        break;
                    case "APrefix":
                        anchorPrefix = (string) pair.Item2;
                        break;
                }

            // Thrown when no Container entry exists or the name lookup yields null.
            if (_OriginalContainer == null) throw new InvalidOperationException("A TextContainer must be specified!");
            if (anchorPrefix == string.Empty) throw new InvalidOperationException("A unique AnchorPrefix must be specified!");

            // Same setup as the code constructor, except movement speed and padding keep their
            // field defaults when absent from the package.
            _TextContainer =
                new Container(anchorPrefix + "MovingContainer", _OriginalContainer.X, _OriginalContainer.Y,
                    _OriginalContainer.Width, _OriginalContainer.Height);
            ParentAnchor = _TextContainer.TopLeftAnchor;
            SetClipperBounds((int) _OriginalContainer.X, (int) _OriginalContainer.Y, (int) _OriginalContainer.Width,
                (int) _OriginalContainer.Height);
            SetClipperState(true);
            _MouseIsDown = false;
            EventsService.HookEvent(Defined.Input.MousePressed, OnMousePressed);
            EventsService.HookEvent(Defined.Input.MouseMoved, OnMouseMoved);
            EventsService.HookEvent(Defined.Input.MouseReleased, OnMouseReleased);
            UpdateResume();
        }

        /// <summary>
        ///     Converts an XElement to a Parsed Package with all the information needed for serialization of this class
        /// </summary>
        /// <param name="node">XElement to convert</param>
        /// <returns>Returns a parsed package with all the information needed to serialize this class into the game</returns>
        public static ParsedPackage XMLToParsedPackage(XElement node)
        {
            // Starts from the base printer's package so its settings are kept, then appends the
            // TextArea-specific values.
            var package = TextPrinter.XMLToParsedPackage(node);

            var vals = new List<Tuple<string, object>>();

            // Element names are matched case-insensitively, so TextContainer and textcontainer are
            // treated the same.
            foreach (var element in node.Elements())
                switch (element.Name.ToString().ToLowerInvariant())
                {
                    case "textcontainer":
                        vals.Add(new Tuple<string, object>("Container", element.Value));
                        break;
                    case "movementspeed":
                        // Invariant culture makes "0.5" parse the same under any locale; malformed
                        // text throws.
                        vals.Add(new Tuple<string, object>("MSpeed",
                            float.Parse(element.Value, CultureInfo.InvariantCulture.NumberFormat)));
                        break;
                    case "bottompadding":
                        vals.Add(new Tuple<string, object>("BPadding",
                            float.Parse(element.Value, CultureInfo.InvariantCulture.NumberFormat)));
                        break;
                    case "anchorprefix":
                        vals.Add(new Tuple<string, object>("APrefix", element.Value));
                        break;
                }

            package.Type = PARSEDPACKAGENAME;
            package.Values.AddRange(vals);
            return package;
        }

        #endregion

        #region Event Handlers

        public void OnMousePressed(object data)
        {
            // Event data is an object array of boxed floats, x at index 0 and y at index 1.
            var mx = (float) ((object[]) data)[0];
            var my = (float) ((object[]) data)[1];
            // Reset on every press, even one outside the area, so IsMoving reports false until a
            // new drag crosses the margin.
            _MouseMoved = false;
            // Hit-tests against the fixed viewport rather than the moving container; edges are
            // exclusive.
            if (mx > _OriginalContainer.X && mx < _OriginalContainer.X + _OriginalContainer.Width
                                          && my > _OriginalContainer.Y && my < _OriginalContainer.Y + _OriginalContainer.Height)
            {
                _MouseIsDown = true;
                _IsBouncing = false;
                // Setting target equal to the eased position makes Update's step zero, which stops
                // any glide or bounce still running.
                _TargetMousePosition = _PreviousMousePosition = new Vector2(mx, my);
            }
        }

        public void OnMouseMoved(object data)
        {
            if (_MouseIsDown)
            {
                var mx = (float) ((object[]) data)[0];
                var my = (float) ((object[]) data)[1];
                // While _MouseMoved is false the target equals the eased position, so Update
                // leaves it at the press point and distY is the distance from the press.
                var distY = my - _PreviousMousePosition.Y;
                if (!_MouseMoved)
                {
                    //Only consider this a real scroll if it's 10 pixels away from the last known position
                    if (distY > MOUSE_MOVE_MARGIN || distY < -MOUSE_MOVE_MARGIN) _MouseMoved = true;
                }

                // Only Y of the target is used by Update; X is stored but never scrolls anything.
                if (_MouseMoved)
                    _TargetMousePosition = new Vector2(mx, my);
            }
        }

        public bool IsMoving()
        {
            return _MouseMoved;
        }

        /// <summary>
        /// Only clears the flag; the target stays put, so Update keeps easing toward it and then
        /// starts the glide and edge checks.
        /// </summary>
        public void OnMouseReleased(object data)
        {
            _MouseIsDown = false;
        }

        #endregion

        #region Override Functions

        /// <inheritdoc />
        /// <summary>
        ///     Update the list with the currently stored mouse movement.
        ///     Handels motion blurring of mouse button using last known speed instead of hard stoping the list on release.
        /// </summary>
        /// <param name="timeSinceLastUpdate">El tiempo transcurrido</param>
        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            // Example: target 200, eased 100, speed 0.1 gives a step of 10; the next frame gives
            // 9, and so on, closing the gap exponentially.
            var mouseSpeedY = _TargetMousePosition.Y - _PreviousMousePosition.Y;
            mouseSpeedY *= _ListMovementSpeed;
            _PreviousMousePosition.Y += mouseSpeedY;

            // The container moves by exactly the same step as the eased position, so dragging 50
            // pixels eventually scrolls the text 50 pixels.
            var newPositionY = _TextContainer.Y + mouseSpeedY;
            _TextContainer.SetPosition(_TextContainer.X, newPositionY);

            //if we aren't clicking anymore we need to make sure we aren't bouncing around the edges
            if (!_MouseIsDown)
            {
                // Remaining direction of travel after this frame's step; the edge checks only fire
                // while movement is still heading further out of bounds.
                var bounceSpeed = _TargetMousePosition.Y - _PreviousMousePosition.Y;
                // Top of the text has been pulled below the viewport top and is still moving down,
                // so the text is sent back to the top.
                if (_TextContainer.Y > _OriginalContainer.Y && bounceSpeed > 0)
                {
                    // Re-basing the eased position on the container's Y makes the next steps ease
                    // the container itself toward the target Y.
                    _PreviousMousePosition.Y = _TextContainer.Y;
                    _TargetMousePosition.Y = _OriginalContainer.Y;
                    _IsBouncing = true;
                }
                else if (_TextContainer.Y + _PrinterHeight < _OriginalContainer.Y + _OriginalContainer.Height &&
                         bounceSpeed < 0)
                {
                    // Bottom of the text (container Y plus printed height) is above the viewport
                    // bottom while moving up.
                    _PreviousMousePosition.Y = _TextContainer.Y;
                    // Text plus padding is taller than the viewport, so the bottom edge, rather
                    // than the top, is snapped into place.
                    if (_PrinterHeight + _BottomPadding >= _OriginalContainer.Height)
                    {
                        // Example: viewport Y 0, height 100, text 300, padding 20 gives a target
                        // of -220, putting text bottom plus padding at the viewport bottom.
                        _TargetMousePosition.Y = _OriginalContainer.Y -
                                                 (_PrinterHeight + _BottomPadding - _OriginalContainer.Height);
                        _IsBouncing = true;
                    }
                    else
                    {
                        // Text fits entirely, so it returns to the top; bouncing stays off, so the
                        // glide still applies below.
                        _TargetMousePosition.Y = _OriginalContainer.Y;
                        _IsBouncing = false;
                    }
                }

                // The target is pushed by 75% of this frame's step; because the step shrinks as
                // the gap closes, the glide dies out.
                if (!_IsBouncing)
                {
                    //we should do a little glide after our mouse lets off
                    _TargetMousePosition.Y += mouseSpeedY * GLIDE_SPEED;
                }
            }
        }

        /// <summary>
        ///     Recalculates the text quads that the class uses for rendering
        /// </summary>
        protected override void GenerateQuads()
        {
            // Nothing to rebuild until something marks the transform invalid.
            if (!_BufferedTranslateMatrixInvalid) return;
            // Empty text clears both stores, leaving nothing to draw.
            if (_InternalString.Length == 0)
            {
                OriginalPolyStore = null;
                DrawnPolyStore = null;
                return;
            }

            // Glyph layout is costly, so it reruns only when the string changed; transform-only
            // changes reuse OriginalPolyStore.
            if (_StringChanged)
            {
                _PrinterWidth = 0;
                _PrinterHeight = 0;
                float greatestLineHeight = 0;
                float currentLineWidth = 0;
                float currentPos = 0;
                var partialScale = _Scale;

                // Explicit newlines split the text first; the resulting lines are handed to
                // WrapText with the viewport width, not the moving container's width.
                var lines = _InternalString.Split('\n').ToList();

                WrapText(lines, _OriginalContainer.Width);

                OriginalPolyStore = new List<TextLine>();
                foreach (var line in lines)
                {
                    var textLine = new TextLine();
                    var polys = new List<Poly>();
                    for (var i = 0; i < line.Length; i++)
                    {
                        Texture tex;
                        // An uppercase letter with no texture falls back to the lowercase glyph:
                        // 'A' plus 32 is 'a' in ASCII.
                        if (_CharacterTextureMap?[line[i]] == null && line[i] >= 'A' && line[i] <= 'Z')
                            tex = _CharacterTextureMap?[line[i] + 32];
                        else
                            tex = _CharacterTextureMap?[line[i]];
                        if (tex != null)
                        {
                            // Each glyph is placed at the running pen position; a character with
                            // no texture is skipped and does not advance the pen.
                            var newPoly = Poly.FromSimple(new Vector3(currentLineWidth, currentPos, 1),
                                tex.Width, tex.Height);
                            newPoly.UvTl = new Vector2h(tex.SourceTlUvX, tex.SourceTlUvY);
                            newPoly.UvTr = new Vector2h(tex.SourceTrUvX, tex.SourceTrUvY);
                            newPoly.UvBl = new Vector2h(tex.SourceBlUvX, tex.SourceBlUvY);
                            newPoly.UvBr = new Vector2h(tex.SourceBrUvX, tex.SourceBrUvY);
                            newPoly.Tex = tex;
                            polys.Add(newPoly);
                            if (tex.Height > greatestLineHeight) greatestLineHeight = tex.Height;
                            currentLineWidth += tex.Width;
                            // Spacing goes only between glyphs, so a line of 3 glyphs 10 wide with
                            // spacing 2 and scale 1 is 34 wide.
                            if (i < line.Length - 1) currentLineWidth += _HorizontalSpacing * partialScale.X;
                        }
                    }

                    textLine.PolyStore = polys;
                    textLine.LineWidth = currentLineWidth;

                    // A line advances by its tallest glyph; a non-empty line made only of missing
                    // glyphs advances by 0.
                    if (line.Length > 0)
                        currentPos += greatestLineHeight;
                    else
                        /*
                         * If the line length is 0 then we need to do a line height jump,
                         * we only support jumping to the height of the earliest character defined so far
                         */
                        if (_CharacterTextureMap != null)
                        if (_CharacterTextureMap.Any(t => t != null))
                            currentPos += _CharacterTextureMap.First(t => t != null).Height;
                    // Height is scaled by partialScale.Y, but width is taken unscaled.
                    if (_PrinterWidth < currentLineWidth) _PrinterWidth = currentLineWidth;
                    if (_PrinterHeight < currentPos * partialScale.Y) _PrinterHeight = currentPos * partialScale.Y;
                    currentLineWidth = 0;
                    greatestLineHeight = 0;
                    OriginalPolyStore.Add(textLine);
                }

                _StringChanged = false;
            }

            //Deep copy our Drawn quads from the original quads that we want to keep
            DrawnPolyStore = OriginalPolyStore.Select(a => a.DeepCopy()).ToList();
            // The drawn polys were just deep-copied from the originals, so the transforms below
            // never compound across calls; both origins are fractions of the printed size, e.g.
            // 0.5 of width 200 is 100.
            var scaleOrigin = new Vector2(_PrinterWidth * _ScaleOriginXPercent,
                _PrinterHeight * _ScaleOriginYPercent);
            var rotationOrigin = new Vector2(_PrinterWidth * _RotationOriginXPercent,
                _PrinterHeight * RotationOriginY);
            var resultTranslationMatrix = Matrix4.Identity;
            // Rotates about rotationOrigin by translating it to zero, rotating, then translating
            // back; skipped when rotation is effectively zero.
            if (Math.Abs(Rotation) > 0.00001)
                resultTranslationMatrix = resultTranslationMatrix *
                                          Matrix4.CreateTranslation(-new Vector3(rotationOrigin)) *
                                          Matrix4.CreateRotationZ(Rotation) *
                                          Matrix4.CreateTranslation(new Vector3(rotationOrigin));
            // Scaling about scaleOrigin is added after rotation in the product and is skipped when
            // both scales are effectively 1.
            if (Math.Abs(ScaleX - 1) > 0.00001 || Math.Abs(ScaleY - 1) > 0.00001)
                resultTranslationMatrix = resultTranslationMatrix *
                                          Matrix4.CreateTranslation(-new Vector3(scaleOrigin)) *
                                          Matrix4.CreateScale(ScaleX, ScaleY, 1) *
                                          Matrix4.CreateTranslation(new Vector3(scaleOrigin));

            //Bounds
            float top = float.MaxValue, left = float.MaxValue, bottom = float.MinValue, right = float.MinValue;

            //Apply Position And Rotation
            foreach (var line in DrawnPolyStore)
            {
                // Every line starts from the printer's own position; alignment offsets are then
                // applied per line.
                var tempX = X;
                var tempY = Y;
                var lineWidth = line.LineWidth;
                // HorizontalAlign and VerticalAlign shift the whole text block relative to X and
                // Y; unknown enum values throw.
                switch (HorizontalAlign)
                {
                    case HorizontalAlignment.CENTER:
                        tempX -= _PrinterWidth / 2;
                        break;
                    case HorizontalAlignment.LEFT:
                        break;
                    case HorizontalAlignment.RIGHT:
                        tempX -= _PrinterWidth;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }

                switch (VerticalAlign)
                {
                    case VerticalAlignment.TOP:
                        break;
                    case VerticalAlignment.CENTER:
                        tempY -= _PrinterHeight / 2;
                        break;
                    case VerticalAlignment.BOTTOM:
                        tempY -= _PrinterHeight;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }


                switch (TextAlign)
                {
                    case TextAlignment.CENTER:
                        tempX += (_PrinterWidth - lineWidth) / 2;
                        break;
                    case TextAlignment.LEFT:
                        break;
                    case TextAlignment.RIGHT:
                        tempX += _PrinterWidth - lineWidth;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }

                for (var i = 0; i < line.PolyStore.Count; i++)
                {
                    var poly = line.PolyStore[i];
                    // Offsets the poly by the aligned origin and applies the combined matrix; Poly
                    // is reassigned, so it is treated as a value copy.
                    poly.UpdatePosition(new Vector3(tempX, tempY, 1), resultTranslationMatrix);
                    line.PolyStore[i] = poly;

                    // Every corner is checked for each extreme because rotation can make any
                    // corner the leftmost or topmost.
                    left = Math.Min(left, poly.Tl.X);
                    left = Math.Min(left, poly.Br.X);
                    top = Math.Min(top, poly.Tl.Y);
                    top = Math.Min(top, poly.Br.Y);
                    right = Math.Max(right, poly.Tr.X);
                    right = Math.Max(right, poly.Bl.X);
                    bottom = Math.Max(bottom, poly.Tr.Y);
                    bottom = Math.Max(bottom, poly.Bl.Y);
                }
            }

            // If no line has any polys, the bounds keep their MaxValue and MinValue starting
            // values.
            _DrawnBounds = new Rect(left, top, right - left, bottom - top);
            _BufferedTranslateMatrixInvalid = false;
        }

        /// <inheritdoc />
        /// <summary>
        ///     Disposes of the object correctly so we don't leak memory
        /// </summary>
        public override void Dispose()
        {
            // Besides base cleanup, disposes the inner moving container and unhooks all three
            // mouse handlers so this object no longer receives input.
            base.Dispose();
            _TextContainer.Dispose();
            _TextContainer = null;
            EventsService.UnHookEvent(Defined.Input.MousePressed, OnMousePressed);
            EventsService.UnHookEvent(Defined.Input.MouseMoved, OnMouseMoved);
            EventsService.UnHookEvent(Defined.Input.MouseReleased, OnMouseReleased);
        }

        #endregion
    }

    /// <summary>
    ///     TextLine used to store information about each line of text
    /// </summary>
    public class TextLine
    {
        /// <summary>
        /// Width of the line's glyphs plus inter-glyph spacing, as used by TextAlign.
        /// </summary>
        public float LineWidth;
        internal List<Sprite.Poly> PolyStore;

        /// <summary>
        /// Copies each Poly through its own DeepCopy, so transforming the copy leaves the source
        /// line's layout unchanged; PolyStore must be non-null, which GenerateQuads ensures.
        /// </summary>
        public TextLine DeepCopy()
        {
            return new TextLine
            {
                LineWidth = LineWidth,
                PolyStore = PolyStore.Select(s => s.DeepCopy())
                    .ToList()
            };
        }
    }
}
