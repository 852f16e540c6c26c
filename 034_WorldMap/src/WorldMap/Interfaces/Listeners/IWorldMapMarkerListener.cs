/*
 * Declares a callback receiving a marker that has finished spawning.
 */
namespace WorldMap.Interfaces.Listeners
{
    public interface IWorldMapMarkerListener
    {
        void MarkerSpawned(IWorldMapMarker marker);
    }
}
