/*
 * Declares a display compartment as glass with a settable break limit, plus jewels with a settable
 * hit box. It can be switched on and off, and it notifies listeners of each collected jewel and of
 * becoming empty.
 */
using System.Collections.Generic;
using Core.Interfaces.Core;
using OpenTK;
using Kraken.Core;
using Kraken.Core.Interfaces;

namespace HF02.Stage1.Interfaces
{
	public interface ICompartment : IResettable, INameable, Kraken.Core.Interfaces.IDisposable, INotifier<ICompartmentListener>
	{
		IGlass Glass {get;}
		List<IJewel> Jewels { get; }

		void SetGlassBreakLimit(int hitsToBreakGlass);
		void SetHitBoxSize(Vector2 minHitBoxSize);

		void Activate();
		void Deactivate();
		bool IsEmpty();
	}

	public interface ICompartmentListener
	{
		void JewelCollected(long value, Vector2 position);
		void CompartmentEmpty();
	}
}
