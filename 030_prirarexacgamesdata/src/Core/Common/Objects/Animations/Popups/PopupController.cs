/*
 * Keeps at most one popup per concrete type in a lazily created singleton. Calling Create for a
 * type that already has a popup returns that popup instead of making a new one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kraken.Core;

namespace Core.Common.Objects.Animations.Popups
{
	public class PopupController
	{
		private static readonly Lazy<PopupController> _Lazy = new Lazy<PopupController>( () => new PopupController() );
		public static PopupController Instance => _Lazy.Value;
		/// <summary>
		/// True once Instance has been read at least once.
		/// </summary>
		public static bool Alive => _Lazy.IsValueCreated;

		private readonly Dictionary<Type, BasePopup> _ActivePopups = new Dictionary<Type, BasePopup>();

		public T Create<T>() where T : BasePopup
		{
			var existingPopup = Get<T>();
			if ( existingPopup != null ) {
				return existingPopup;
			}

			_ActivePopups.Add( typeof(T), Activator.CreateInstance<T>() );
			return _ActivePopups[ typeof(T) ] as T;
		}

		public T Get<T>() where T : BasePopup
		{
			_ActivePopups.TryGetValue( typeof(T), out var popup );
			return popup as T;
		}

		public void Remove( BasePopup basePopup )
		{
			_ActivePopups.Remove( basePopup.GetType() );
		}

		public void RemoveAll()
		{
			// Iterates a copy of the values, so the loop is not disturbed if disposing a popup
			// changes the dictionary.
			foreach ( var popup in _ActivePopups.Values.ToList() ) {
				if ( popup.IsDisposed() == false ) {
					popup.Dispose();
				}
			}
			_ActivePopups.Clear();
		}
	}
}
