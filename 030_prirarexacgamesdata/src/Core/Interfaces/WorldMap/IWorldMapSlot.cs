using Core.Interfaces.Core;
using Kraken.Core.Interfaces;
using OpenTK;

namespace Core.Interfaces.WorldMap
{
	public interface IWorldMapSlot : INotifier<IWorldMapSlotListener>, ISizable, ILayoutUpdateable, IScalable, IDisposable, IScaleOrigin, INameable, IVisible
	{
		bool         InputEnabled { get; set; }
		/// <summary>
		/// Per Initialise, built from townName and slotName, e.g. Jungle with TownMainSlot.
		/// </summary>
		string       SlotID       { get; }

		/// <summary>
		/// Initialise a slot config
		/// </summary>
		/// <param name="townName">General ID.E.g. Jungle which is then squished with the slotName</param>
		/// <param name="slotName">Sub ID. E.g. TownMainSlot which is then squished with the general name to create a <See cref="TownID"/></param>
		/// <param name="slotTexture">The slot graphic, category or all</param>
		/// <param name="offset">The position of the slot in 3D world</param>
		void Initialise(string townName, string slotName, string slotTexture, Vector2 offset);
		void SetLocked (bool locked);
		/// <summary>
		/// OpenTK Vector4, so the clipper bounds are four float components.
		/// </summary>
		void SetClipper(Vector4 clipperBounds);
		
		/// <summary>
		/// Returns the interface type, so a copy can be used without knowing the concrete class.
		/// </summary>
		IWorldMapSlot Clone();
	}
}
