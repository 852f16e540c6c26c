/*
 * Abstract base for a web view embedded in the app, created through
 * BasePal.CreateAnEmbeddedWebView. Subclasses implement positioning, showing, hiding, URL loading
 * and disposal, using the protected visibility, rectangle and URL fields as shared state.
 */
using System;
using Kraken.Core.Interfaces;
using OpenTK;

namespace Kraken.Core.Platform.Objects {
	public abstract class EmbeddedWebView : Object, ITranslatable, Kraken.Core.Interfaces.IDisposable, System.IDisposable, IVisible {

		protected bool _Visible = true;
		public virtual bool Visible { get; set; }

		protected Rect _Position;
		public abstract Vector2 Position { get; set; }

		protected Uri _Url;

		public abstract override void Dispose();

		public abstract void Translate( Vector2 position );

		public abstract void Show();
		public abstract void Hide();

		public abstract void LoadUrl( Uri newUrl );
	}
}
