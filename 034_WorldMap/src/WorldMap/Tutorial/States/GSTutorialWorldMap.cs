/*
 * Runs the world-map tutorial as a chain of callbacks. On entry it adds the tutorial scene, finds
 * its spotlight, listens to the T01 marker and the map mover, and spawns the markers. When the T01
 * marker spawns, the mover pans to it. When the pan completes, the spotlight zooms in on the
 * marker. When the zoom ends, the state loads the player's current town and closes the map into
 * it. Listeners are removed on exit.
 */
using Core.Common.Helper;
using Core.Data.Server.User;
using Core.Interfaces;
using Core.Interfaces.Server;
using Core.Interfaces.WorldMap;
using Kraken.Core.SlotTemplate.States.DefaultStates;
using OpenTK;
using WorldMap.Interfaces;
using WorldMap.Interfaces.Listeners;
using WorldMap.Tutorial.Objects;

namespace WorldMap.Tutorial.States
{
    public class GSTutorialWorldMap : BaseState, IWorldMapMarkerListener, IWorldMapMoverListener 
    {
        private readonly IMediator _Mediator;

        private IWorldMapInstance _WorldInstance;
        private IWorldMapMarker _Marker;
        private IWorldMapScene _WorldMapScene;
        private IWorldMapMover _Mover;
        private WorldMapSpotlight _Spotlight;

        public GSTutorialWorldMap(IMediator mediator) : base("GSTutorialWorldMap")
        {
            _Mediator = mediator;
        }

        protected override void OnEnter()
        {
            base.OnEnter();
            
            _WorldInstance = _Mediator.GetService<IWorldMapInstance>();
            _WorldMapScene = _WorldInstance.GetScene<IWorldMapScene>();
            
            // The tutorial scene is added visible on top of the existing map scene; the spotlight
            // is looked up inside it.
            var tutorialScene = _WorldInstance.AddScene<WMTutorialScene>(new WMTutorialScene
            {
                Visible = true
            });
            
            _Spotlight = tutorialScene.Get<WorldMapSpotlight>();
            
            // Only this marker gets a listener, so only its spawn starts the pan.
            _Marker = _WorldMapScene.Get<IWorldMapMarker>(a => a.TownId == "T01");
            // Both listeners are registered before SpawnMarkers below, so the spawn callback for
            // T01 is not missed.
            _Marker.RegisterListener(this);
            
            _Mover = _WorldMapScene.Get<IWorldMapMover>();
            _Mover.RegisterListener(this);
            
            _WorldMapScene.SpawnMarkers();
        }

        protected override void OnExit()
        {
            base.OnExit();
            
            _Marker.DeregisterListener(this);
            _Mover.DeregisterListener(this);
        }

        private void LoadIntoTown()
        {
            // The destination is the town in the user's progression, not T01. The progression is
            // fetched first, and its CurrentTown ID is then used to request the full town data.
            _Mediator.GetService<IServer>().User.GetUserProgression(progression =>
            {
                _Mediator.GetService<IServer>().Town.GetFullTownData(progression.CurrentTown, town =>
                {
                    EndState = true;
                    // No slot data is passed, unlike a travel request.
                    _WorldInstance.CloseWorldMap(town, null);
                }, true);
            }, true);
        }

        public void MarkerSpawned(IWorldMapMarker marker)
        {
            _Mover.LookatPosition(marker.GlobalPosition, false);
        }

        public void OnMapMoved(Vector2 @from, Vector2 to)
        {
        }

        public void OnLookAtComplete(Vector2 lookingAt)
        {
            // LoadIntoTown runs only after both spotlight tweens have finished.
            _Spotlight.ZoomInOn(_Marker, LoadIntoTown);
        }
    }
}
