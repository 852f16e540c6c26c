/*
 * Pairs a layout Anchor with a float scale.
 */
using Kraken.Core.Layout;

namespace Core.Interfaces.Towns.Objects.Movement
{
    public interface IAnchorScalar
    {
        Anchor Anchor { get; }
        float Scale { get; }
    }
}
