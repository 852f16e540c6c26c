/*
 * Moves an ITranslatable along a spline whenever Value is set. Value is treated either as the
 * curve parameter t or as a distance along the curve.
 */
using Kraken.Core.Interfaces;

namespace Core.Common.Objects.Splines
{
    public class SplineTween
    {
        public enum Behaviour
        {
            NORMALISED,
            LENGTH
        }

        private readonly ITranslatable _Translatable;
        private readonly Spline _Spline;
        private float _Value;

        public float Value
        {
            get => _Value;
            set
            {
                _Value = value;
                if (SplineBehaviour == Behaviour.NORMALISED)
                {
                    // Values at or past MaxT are stored but leave the position where it was.
                    if (_Value >= _Spline.ActiveNodes - 1)
                    {
                        return;
                    }

                    _Translatable.Position = _Spline.GetSplinePoint(_Value);
                }
                else if (SplineBehaviour == Behaviour.LENGTH)
                {
                    if (_Value >= _Spline.TotalSplineLength)
                    {
                        return;
                    }
                    // The distance is turned into a segment index plus fraction before evaluating.
                    // TotalSplineLength must be current, which Spline.Update keeps true after
                    // nodes move.
                    _Translatable.Position = _Spline.GetSplinePoint(_Spline.GetGlobalNormalisedOffset(_Value));
                }
            }
        }

        public Behaviour SplineBehaviour { get; }

        public SplineTween(Spline spline, ITranslatable translatable, Behaviour splineBehaviour)
        {
            _Spline = spline;
            _Translatable = translatable;
            SplineBehaviour = splineBehaviour;
        }
    }
}
