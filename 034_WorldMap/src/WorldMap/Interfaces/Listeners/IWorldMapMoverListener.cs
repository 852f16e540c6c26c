/*
 * Declares callbacks for a map move between two positions and a finished look-at.
 */
using OpenTK;

namespace WorldMap.Interfaces.Listeners
{
	public interface IWorldMapMoverListener
	{
		void OnMapMoved(Vector2 from, Vector2 to);

		void OnLookAtComplete(Vector2 lookingAt);
	}
}
