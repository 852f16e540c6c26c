/*
 * Declares a callback receiving the id of the selected town.
 */
namespace WorldMap.Interfaces.Listeners
{
	public interface IWorldMapTownListener
	{
		void OnTownSelect(string townId);
	}
}
