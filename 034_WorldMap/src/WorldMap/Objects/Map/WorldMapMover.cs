using Kraken.Core;
using Kraken.Core.Layout;
using System;
using Kraken.Core.GameLogic;
using Core.Interfaces.Core;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.ErrorManagement.Exceptions;
using OpenTK;
using System.Linq;
using System.Collections.Generic;
using Core.Interfaces.Core.Input;
using Core.Interfaces.Core.Listeners;
using WorldMap.Interfaces;
using WorldMap.Interfaces.Listeners;

namespace WorldMap.Objects.Map
{
    [ObjectTag("WorldMapMover")]
    public class WorldMapMover : CustomObject, IWorldMapMover , IDragListener
    {
        #region Fields
        private readonly IDraggableArea _DraggableArea;

        private Anchor _RootAnchor;
        private readonly float _MaxYOffset;
        private readonly float _MinYOffset;
        private readonly float _MapWidth, _MapHeight, _MaxRootX, _MaxColumnX, _MinColumnX;

        // Stored Drag Target as this class handles the Dragging of the Map
        private Vector2 _LookAtPosition;
        #endregion

        #region Properties
        public bool Enabled
        {
            get { return _DraggableArea.InputEnabled; }
            set { _DraggableArea.InputEnabled = value; }
        }

        public bool Moving
        {
            get { return _DraggableArea.Dragging; }
        }
        #endregion

        #region Backing fields
        /// <summary>
        /// Sorted list of the column anchors from left to right.
        /// </summary>
        private List<Anchor> _ColumnAnchors = new List<Anchor>();

        private readonly List<IWorldMapMoverListener> _Listener = new List<IWorldMapMoverListener>();
        #endregion

        #region Constructors
        public WorldMapMover(ParsedPackage package) : base(package, true, true)
        {
            var screenAnchor = Container.GetContainerByName("ScreenContainer");

            _MapWidth = package.GetValue<float>("MapWidth");
            _MapHeight = package.GetValue<float>("MapHeight");
            _MaxColumnX = package.GetValue<float>("MaxColumnX");
            _MinColumnX = package.GetValue<float>("MinColumnX");
            _MinYOffset = package.GetValue<float>("MinYOffset");

            _MaxRootX = _MapWidth + screenAnchor.Width;
            _MaxYOffset = screenAnchor.Height - _MapHeight + package.GetValue<float>("TopBarOffset");

            _DraggableArea = Get<IDraggableArea>();

            if (_DraggableArea == null) throw new BadLayoutXML("WorldMapMover needs to have a IDraggableArea defined!");

            _DraggableArea.RegisterListener(this);
        }
        #endregion

        #region Public Functions

        /// <summary> 
        /// Method to set up the map for moving
        /// </summary>
        /// <param name="rootAnchor">Anchor at the top lef of the map</param>
        /// <param name="columnAnchors">The container anchors for the multable columns of the map</param>
        public void SetAnchors(Anchor rootAnchor, List<Anchor> columnAnchors)
        {
            _RootAnchor = rootAnchor;
            _ColumnAnchors = columnAnchors.OrderBy(s => s.GetAbsolutePosition().X).ToList();
        }

        /// <summary>
        /// Call to focus on a WorldMap absolute position
        /// </summary>
        public void LookatPosition(Vector2 position, bool immediate = false)
        {
            _LookAtPosition = position;
            var screenPosition = -Anchor.GetAnchorByName("ScreenContainerC", true).GetAbsolutePosition();
            var targetPos = -position;
            _DraggableArea.SetDragTarget(screenPosition, targetPos, immediate);
        }
        #endregion

        #region Implementation of IDragListener
        public void OnDrag(Vector2 dragDelta)
        {
            _RootAnchor.Offset += dragDelta;

            //If map end has been reached, wrap the root anchor by the map width
            // This prevents an issue where the map would stop moving if the user drags too quickly
            if (_RootAnchor.X > _MaxRootX || _RootAnchor.X < -_MaxRootX)
            {
                _RootAnchor.XOffset %= _MapWidth;

                foreach (var container in _ColumnAnchors) container.XOffset %= _MapWidth;
            }

            //If map end has been reached, reverse the bottom map anchor
            if (dragDelta.X > 0)
            {
                for (var i = 0; i < _ColumnAnchors.Count; i++)
                    if (_ColumnAnchors[i].GetAbsolutePosition().X > _MaxColumnX)
                        _ColumnAnchors[i].XOffset -= _MapWidth;
            }
            else
            {
                for (var i = _ColumnAnchors.Count - 1; i >= 0; i--)
                    if (_ColumnAnchors[i].GetAbsolutePosition().X < _MinColumnX)
                        _ColumnAnchors[i].XOffset += _MapWidth;
            }

            //Clamp the anchors Y offset when too far up or down
            _RootAnchor.YOffset = _RootAnchor.YOffset.Clamp(_MaxYOffset, _MinYOffset);

            for (int i = _Listener.Count - 1; i >= 0; i--)
            {
                _Listener[i].OnMapMoved(_RootAnchor.Offset - dragDelta, _RootAnchor.Offset);
            }
        }

        public void OnTargetDragComplete(IDraggableArea dragArea)
        {
            for (int i = _Listener.Count - 1; i >= 0; i--)
            {
                _Listener[i].OnLookAtComplete(_LookAtPosition);
            }
        }
        #endregion

        #region Overrides of GameObject

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }
        #endregion
        #region Listeners

        public void RegisterListener(IWorldMapMoverListener listener)
        {
            if (!_Listener.Contains(listener)) _Listener.Add(listener);
        }

        public void DeregisterListener(IWorldMapMoverListener listener)
        {
            if (_Listener.Contains(listener)) _Listener.Remove(listener);
        }
        #endregion
    }
}
