/*
 * Draws a spline for debugging, with a red square at each node, an index label and a length label
 * for each node, and a line of white pixel sprites sampled along the curve. The constructor builds
 * all sprites once in Setup. It then subscribes two handlers to the spline's recalculation event
 * and runs each of them once. The handlers only move and relabel the existing sprites. The sprite
 * arrays are never resized, so they keep the node count from construction time.
 */
using System;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Sprites;
using OpenTK;
using Core.Common.Objects.Splines;

namespace Kraken.Core.Graphics.CatmullRomSpline
{
    public class SplineVisualiser : GameObject
    {
        protected readonly Spline _Spline;
        protected Sprite[] _NodeSprites;

        protected TextPrinter[] _NodeIndexText;
        protected TextPrinter[] _NodeLengthText;
        protected Sprite[] _SplinePixels;

        protected readonly int _NodeZ;

        protected readonly int _NodeTxtZ;
        private readonly string _Font;
        protected readonly int _PathZ;
        protected int NodeCount => _Spline.Nodes.Length;
        protected float VisualStep { get; }
        /// <summary>
        /// Number of path samples needed to cover NodeCount spline units at VisualStep spacing,
        /// rounded: with a step of .001 and 5 nodes it is about 5000.
        /// </summary>
        protected int RequiredPathPixels => (int) (1.0f / VisualStep * NodeCount + .5f);
        public int NodeSize { get; }
        public int PathSize { get; }

        public SplineVisualiser(Spline spline, int nodeZ, int pathZ, int nodeTextZ, string font = "Graphics/System/DebugFont",
            int nodeSize = 20, int pathSize = 10, float visualStep = .001f)
            : base(spline.Name + "-Visualiser")
        {
            _NodeZ = nodeZ;

            _PathZ = pathZ;

            _NodeTxtZ = nodeTextZ;

            _Font = font;

            NodeSize = nodeSize;

            PathSize = pathSize;

            VisualStep = visualStep;

            // Setup must run before either handler, because both index the sprite arrays it
            // creates. Each handler is run directly once after it is subscribed, so the first
            // frame already shows current positions and lengths.
            _Spline = spline;
            Setup();
            _Spline.OnSplineRecalculation += UpdateSplineInformation;
            UpdateSplineInformation(_Spline);
            _Spline.OnSplineRecalculation += UpdateSplinePathVisual;
            UpdateSplinePathVisual(_Spline);
        }

        /// <summary>
        /// Overrides the per-node visibility chosen in Setup, so passing true also shows the labels
        /// on the end nodes.
        /// </summary>
        public void SetTextVisibility(bool visible)
        {
            foreach (var text in _NodeIndexText)
            {
                text.Visible = visible;
            }
            foreach (var text in _NodeLengthText)
            {
                text.Visible = visible;
            }
        }

        private void Setup()
        {
            _NodeSprites = new Sprite[NodeCount];
            _NodeIndexText = new TextPrinter[NodeCount];
            _NodeLengthText = new TextPrinter[NodeCount];
            for (var i = 0; i < NodeCount; i++)
            {
                var pos = _Spline.Nodes[i].Position;
                var sprite = new Sprite("System/WhitePixel")
                {
                    Position = pos,
                    Scale = NodeSize,
                    Visible = true,
                    Colour = Colour.Red,
                    VerticalAlign = Sprite.VerticalAlignment.CENTER,
                    HorizontalAlign = Sprite.HorizontalAlignment.CENTER,
                    Z =  _NodeZ
                };
                AddSprite(sprite);
                _NodeSprites[i] = sprite;


                // Labels are numbered from the second node, so node 1 reads "0", and the first and
                // last nodes start hidden.
                var txt = new TextPrinter(_NodeTxtZ, _Font)
                {
                    Text = $"{i-1}",
                    Position = pos,
                    Visible = i > 0 && i < NodeCount-1,
                    VerticalAlign = Sprite.VerticalAlignment.CENTER,
                    HorizontalAlign = Sprite.HorizontalAlignment.CENTER,
                };
                AddSprite(txt);
                _NodeIndexText[i] = txt;


                // Length labels start blank and stay hidden on the first node and the last two
                // nodes. UpdateSplineInformation fills in their text.
                txt = new TextPrinter(_NodeTxtZ, _Font)
                {
                    Text = "",
                    Position = pos,
                    Visible = i > 0 && i < NodeCount-2,
                    VerticalAlign = Sprite.VerticalAlignment.CENTER,
                    HorizontalAlign = Sprite.HorizontalAlignment.CENTER,
                };
                AddSprite(txt);
                _NodeLengthText[i] = txt;
            }
            // For a spline that is not looped, sampling stops once the distance reaches NodeCount
            // - 3, which leaves the remaining slots in the array null.
            _SplinePixels = new Sprite[RequiredPathPixels ];
            var dist = 0f;
            for (var i = 0; i < _SplinePixels.Length; i++)
            {
                if (!_Spline.Looped && dist >= NodeCount - 3)
                    break;
                var sprite = new Sprite("System/WhitePixel")
                {
                    Position = _Spline.GetSplinePoint(dist),
                    Scale = PathSize,
                    Visible = true,
                    Colour = Colour.White,
                    VerticalAlign = Sprite.VerticalAlignment.CENTER,
                    HorizontalAlign = Sprite.HorizontalAlignment.CENTER,
                    Z = _PathZ
                };
                AddSprite(sprite);
                _SplinePixels[i] = sprite;
                dist += VisualStep;
            }
        }

        /// <summary>
        /// Moves every node square and index label onto its node. The length label is shifted 100
        /// units to the right for even indices and to the left for odd ones.
        /// </summary>
        private void UpdateSplineInformation(Spline spline)
        {
            for (var i = 0; i < NodeCount; i++)
            {
                var pos = spline.Nodes[i].Position;
                _NodeLengthText[i].Text = $"{spline.Nodes[i].Length}";
                _NodeLengthText[i].Position = pos + new Vector2(100 * (i % 2 == 0 ? 1 : -1), 0);
                _NodeIndexText[i].Position = pos;
                _NodeSprites[i].Position = pos;
            }
        }

        /// <summary>
        /// Walks the same distances with the same stop rule as Setup, so it breaks before reaching
        /// the null slots left there.
        /// </summary>
        private void UpdateSplinePathVisual(Spline spline)
        {
            var currentDist = 0.0f;
            foreach (var sprite in _SplinePixels)
            {
                if (!_Spline.Looped && currentDist >= NodeCount - 3)
                    break;
                sprite.Position = Position = _Spline.GetSplinePoint(currentDist);
                currentDist += VisualStep;
            }
        }

        /// <summary>
        /// Nothing changes per frame; every visual update comes from the spline's recalculation
        /// event.
        /// </summary>
        public override void Update(TimeSpan timeSinceLastUpdate)
        {

        }
    }
}
