/*
 * Contract for something with a settable position and visibility.
 */
using OpenTK;

namespace HeistCore.Interfaces.Pickups
{
    public interface IPickupable
    {
        Vector2 Position { get; set; }

        bool Visible { get; set; }
    }
}
