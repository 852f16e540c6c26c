/*
 * Exposes a Kraken Rect as the object's hit area.
 */
using Kraken.Core;

namespace Core.Interfaces.Interaction
{
    public interface IHitbox
    {
        Rect HitBox { get; }
    }
}
