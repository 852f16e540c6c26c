/*
 * Declares a callback that receives a map position to focus on.
 */
using OpenTK;

namespace WorldMap.Interfaces.Listeners
{
	public interface IWorldMapFocusListener  
	{
		void OnFocus(Vector2 position);
	}
}
