/*
 * Declares breakable glass with a hit limit and a settable smashed state. It notifies listeners
 * when it cracks and when it is smashed.
 */
using Core.Interfaces.Core;
using Core.Interfaces.Interaction;
using Kraken.Core.Interfaces;

namespace HF02.Stage1.Interfaces
{
	public interface IGlass : IResettable, IHitbox, IInputListener, INameable, Kraken.Core.Interfaces.IDisposable, INotifier<IGlassListener>
	{
		int HitsToBreak { get; set; }
		bool IsSmashed { get; }

		void SetSmashed(bool smashed);
	}

	public interface IGlassListener
	{
		void OnCrack();
		void OnSmashed();
	}
}
