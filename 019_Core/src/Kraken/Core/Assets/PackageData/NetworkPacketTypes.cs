namespace Kraken.Core.Assets.PackageData
{
	/// <summary>
	/// Packet type ids of the packets the engine builds itself
	/// </summary>
	public enum NetworkPacketTypes : ushort
	{
		/// <summary>
		/// The underlying type is ushort, so any id added here must fit in 0 to 65535.
		/// </summary>
		PalToGameObject = 5626
	}
}
