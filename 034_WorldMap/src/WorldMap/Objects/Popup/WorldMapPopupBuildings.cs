/*
 * Wraps a WorldMapPopupBuildingsScene built for one town id and forwards animation and disposal
 * calls to it, so Initialise must run first.
 */
using Core.Interfaces.WorldMap.Popup;
using Kraken.Core.Interfaces;
using WorldMap.Scenes;

namespace WorldMap.Objects.Popup {
	/// <inheritdoc cref="IWorldMapPopupBuildings" />
	public class WorldMapPopupBuildings : IWorldMapPopupBuildings {
		/// <summary>
		/// Null until Initialise runs, and every member except IsDisposed dereferences it.
		/// </summary>
		private WorldMapPopupBuildingsScene _Scene;
		private bool _Disposed = false;

		/// <inheritdoc cref="IWorldMapPopupBuildings.Initialise" />
		public void Initialise(string townId) {
			_Scene = new WorldMapPopupBuildingsScene(townId);
		}

		/// <inheritdoc cref="IWorldMapPopupBuildings.AnimateIn" />
		public void AnimateIn() {
			_Scene.AnimateIn();
		}

		/// <inheritdoc cref="IWorldMapPopupBuildings.AnimateOut" />
		public void AnimateOut() {
			_Scene.AnimateOut();
		}

		/// <inheritdoc cref="IWorldMapPopupBuildings.StopAnimation" />
		public void StopAnimation() {
			_Scene.Stop();
		}

		/// <inheritdoc cref="IDisposable.IsDisposed" />
		public bool IsDisposed() {
			return _Disposed;
		}

		/// <inheritdoc cref="IDisposable.Dispose" />
		public void Dispose() {
			_Scene.Dispose();
			// Set only after the scene's Dispose returns, so IsDisposed stays false if that call
			// throws.
			_Disposed = true;
		}
	}
}
