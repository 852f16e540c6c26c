using System.Collections.Generic;

namespace Kraken.Core.GameLogic
{
	/// <summary>
	/// The engine's persistent values, saved and loaded by the DataManager
	/// </summary>
	public class EngineData
	{
		public bool IsInitialised { get; set; }

		/// <summary>
		/// Keys carry an area prefix. Values must be packet supported types to be saved.
		/// </summary>
		public Dictionary<string, object> DataStore { get; } = new Dictionary<string, object>();
	}
}
