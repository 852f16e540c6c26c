using System;
using System.Collections.Generic;
using System.Linq;
using Core.Common.Helper;
using Core.Interfaces;
using Core.Interfaces.Core;
using Core.Interfaces.WorldMap;
using Kraken.Core;
using Kraken.Core.ErrorManagement.Exceptions;
using Kraken.Core.Interfaces;
using Kraken.Core.Layout;
using OpenTK;
using WorldMap.Interfaces;
using WorldMap.Interfaces.Listeners;

namespace WorldMap.Scenes {
	/// <summary>
	///     It's just the world map scene!
	/// </summary>
	public sealed class WorldMapScene : Scene, IWorldMapScene, IItemBag, IWorldMapFocusListener {
		/// <summary>
		///     The IWorldMapMover object which manages the moving of the world map when dragging the touch screen.
		/// </summary>
		private readonly IWorldMapMover _WorldMapMover;

		/// <summary>
		///     The markers found in the scene descriptor, used for spawning and hiding.
		/// </summary>
		private readonly List<IWorldMapMarker> _Markers;

		/// <summary>
		///     Whether they can move the map or not.
		/// </summary>
		public bool CanMove {
			get => _WorldMapMover.Enabled;
			set => _WorldMapMover.Enabled = value;
		}

		/// <summary>
		///     Whether the map is currently moving via an interpolation.
		/// </summary>
		public bool Moving => _WorldMapMover.Moving;

		/// <summary>
		///     List containing all the available markers on the map.
		/// </summary>
		public List<IWorldMapMarker> Markers { get; }

		/// <summary>
		///     Setup the world map scene and create the world map mover object.
		///     Any missing elements that are assumed to be present will result in exceptions being thrown accordingly.
		/// </summary>
		public WorldMapScene() : base("WorldMapScene", true, false) {
			Markers = new List<IWorldMapMarker>();

			_WorldMapMover = Get<IWorldMapMover>();

			if (_WorldMapMover == null) {
				throw new BadLayoutXML("The WorldMapScene requires an object that inherits from the IWorldMapMover!");
			}

			//Find the primary root anchors.
			Anchor root = Anchor.GetAnchorByName("WorldRoot");
			List<Anchor> columnAnchors = new List<Anchor>();

			int columnNumber = 0;
			Anchor columnAnchor = GetObjectFromScene<Anchor>($"WorldColumnAnchor-{columnNumber}");
			while (columnAnchor != null) {
				columnAnchors.Add(columnAnchor);
				columnAnchor = GetObjectFromScene<Anchor>($"WorldColumnAnchor-{++columnNumber}");
			}

			//Give the map mover the important anchors.
			_WorldMapMover.SetAnchors(root, columnAnchors);

			//Get all the markers on the map.
			_Markers = _SceneDescriptorGameObjectReference.Values.OfType<IWorldMapMarker>().ToList();
			Markers.AddRange(GetAll<IWorldMapMarker>());

			Visible = true;
		}

		/// <inheritdoc cref="IWorldMapScene.SetCurrentTown" />
		public void SetCurrentTown(string currentTownId) {
			foreach (IWorldMapMarker marker in Markers.OfType<IWorldMapMarker>()) {
				marker.SetCurrentTown(currentTownId.Equals(marker.TownId));
				marker.RegisterListener(this);

				if (marker.TownId == currentTownId) {
					//If it's the current town then force the camera to look at it;
					_WorldMapMover.LookatPosition(marker.GlobalPosition, true);
				}
			}
		}

		/// <inheritdoc cref="IWorldMapFocusListener.OnFocus" />
		public void OnFocus(Vector2 position) {
			_WorldMapMover.LookatPosition(position);
		}

		/// <summary>
		///     Spawn all the markers on the map.
		///     This usually occurs after the intro has finished, the user has logged in
		///     and the map is ready to be interacted with.
		/// </summary>
		public void SpawnMarkers() {
			foreach (IWorldMapMarker marker in _Markers) {
				marker.Spawn();
			}
		}

		/// <inheritdoc cref="IWorldMapScene.HideMarkers" />
		public void HideMarkers() {
			foreach (IWorldMapMarker marker in _Markers) {
				marker.Dismiss();
			}
		}

		/// <inheritdoc cref="IItemBag.Get{T}" />
		public T Get<T>(string name = null) where T : INameable {
			return SceneExtensions.Get<T>(this, name);
		}

		/// <inheritdoc cref="IItemBag.Get{T}" />
		public T Get<T>(Func<T, bool> predicate) where T : INameable {
			return SceneExtensions.Get(this, predicate);
		}

		/// <inheritdoc cref="IItemBag.GetAll{T}" />
		public T[] GetAll<T>() where T : INameable {
			return SceneExtensions.GetAll<T>(this);
		}

		/// <inheritdoc cref="Scene.Update" />
		public override void Update(TimeSpan timeSinceLastUpdate) {
		}
	}
}
