/*
 * Abstract base for platform local notifications. The most recently constructed instance registers
 * itself as the static Singleton, and Dispose clears it. Subclasses schedule and cancel
 * notifications and keep _ActiveNotifications in step. The base answers whether an id is active
 * and, when disabled, cancels each tracked notification.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kraken.Core.Platform.Objects {
	public abstract class NotificationHandler : Object {
		internal static NotificationHandler Singleton;
		protected readonly List<Notification> _ActiveNotifications = new List<Notification>();
		protected bool _Enabled;

		protected NotificationHandler() {
			Singleton = this;
		}

		public override void Dispose() {
			_Disposed = true;
			Singleton = null;
		}

		public virtual bool IsNotificationActive(string id) {
			// string.Equals here is ordinal and case-sensitive, so "Daily" and "daily" are
			// different ids.
			return _ActiveNotifications.Any( a => a.ID.Equals( id ) );
		}

		public abstract void CreateNotification(string id, string title, string description, TimeSpan fireAfter);
		public abstract void CancelNotification( string id, string title, string description );


		/// <summary>
		/// Enabling only sets the flag; disabling also cancels every tracked notification.
		/// </summary>
		public virtual void ToggleEnable( bool toEnable ) {
			_Enabled = toEnable;
			if ( !toEnable ) {
				// Iterates over a copy, because a subclass's CancelNotification may remove entries
				// from _ActiveNotifications, and changing a list during foreach throws
				// InvalidOperationException.
				foreach (var notification in _ActiveNotifications.ToList() ) {
					CancelNotification(notification.ID,notification.Title,notification.Description);
				}
			}
		}

		protected class Notification {
			internal string ID;
			internal string Title;
			internal string Description;
			internal DateTime TargetDateTime;

			internal Notification( string id, string title, string description, DateTime targetDateTime) {
				this.ID = id;
				this.Title = title;
				this.Description = description;
				this.TargetDateTime = targetDateTime;
			}
		}
	}
}
