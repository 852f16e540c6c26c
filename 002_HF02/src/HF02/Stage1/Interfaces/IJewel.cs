using Core.Interfaces.Core;
using Core.Interfaces.Interaction;
using Kraken.Core;
using Kraken.Core.Interfaces;
using OpenTK;

namespace HF02.Stage1.Interfaces
{
	/// <summary>
	/// Interface for the script that handles the pulling of a jewel out of a display compartment
	/// </summary>
	public interface IJewel : IResettable, ITranslatable, Kraken.Core.Interfaces.IDisposable, IHitbox, INotifier<IJewelListener>
	{
		int Contents { get; }
		/// <summary>
		/// The compartment sets this true when its glass smashes and false on Deactivate.
		/// </summary>
		bool Active { get; set; }
		bool Collected { get; }

		void SetHitBoxSize(Vector2 minHitBoxSize);
	}

	public interface IJewelListener
	{
		void Collected(long value, Vector2 position);
	}
}
