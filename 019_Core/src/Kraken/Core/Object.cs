/*
 * Abstract base for disposable engine objects. When GameCore.Debug is set, it registers each
 * instance's type with AllocationWatcher on construction and unregisters it on finalisation.
 */
using System;
using Kraken.Core.Debugging;
using Kraken.Core.GameLogic;

namespace Kraken.Core
{
	public abstract class Object : Interfaces.IDisposable
	{
		protected bool _Disposed;

		protected Object()
		{
			if (GameCore.Debug) AllocationWatcher.RegisterObject(GetType());
		}

		public virtual bool IsDisposed()
		{
			return _Disposed;
		}
		public abstract void Dispose();

		~Object()
		{
			if(GameCore.Debug) AllocationWatcher.UnRegisterObject(GetType());
		}
	}
}
