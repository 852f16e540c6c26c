/*
 * Scrolls a group of town layers horizontally by dragging. The constructor collects the package's
 * objects, listens to the first draggable area among them and keeps every IAnchorScalar. Each drag
 * delta, or an immediate SetTarget, is added to a running X, which is passed through
 * UsefulThings.Clamp with _XLimit and 0 as bounds. That value is then multiplied by each anchor's
 * scale and written as the anchor's integer X offset. Dispose stops listening and disposes every
 * created object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Interfaces.Core.Input;
using Core.Interfaces.Core.Listeners;
using Core.Interfaces.Towns.Objects.Movement;
using Kraken.Core;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using OpenTK;

namespace TownCore.Objects.Movement
{
    [ObjectTag("TownMover")]
    public class TownMover : GameObject, ITownMover, IDragListener
    {
        public bool Moving => _DraggableArea.Dragging;

        private readonly IDraggableArea _DraggableArea;

        private readonly List<GameObject> _CreatedObjects;

        protected readonly List<IAnchorScalar> _MovableAnchors;

        private readonly float _XLimit;

        private readonly Vector2 _TargetStartPosition;

        private float _CurrentX;

        public TownMover(ParsedPackage package) : base(package, true)
        {
            _CreatedObjects = package.GetAllObjects();
            // The package must contain a draggable area, since registration uses the first one
            // found.
            _DraggableArea = _CreatedObjects.OfType<IDraggableArea>().FirstOrDefault();
            _DraggableArea.RegisterListener(this);

            _MovableAnchors = _CreatedObjects.OfType<IAnchorScalar>().ToList();

            _XLimit = package.GetValue<float>("XLimit");
            _TargetStartPosition = package.GetValue<Vector2>("TargetStartPosition");

            Reset();
        }

        public void Reset()
        {
            _CurrentX = 0f;
            foreach (var movableAnchor in _MovableAnchors)
            {
                movableAnchor.Anchor.XOffset = 0;
            }
        }

        public void SetTarget(Vector2 targetPosition, bool immediate = false)
        {
            if (immediate)
            {
                // Immediate moves are relative: start X 100 and target X 400 add -300 to the
                // current position before clamping.
                SetPositionImmediately(_TargetStartPosition.X - targetPosition.X);
                return;
            }

            // Animated moves are handed to the draggable area with negated positions and disable
            // input. OnTargetDragComplete does nothing, so input stays off until SetEnabled(true)
            // is called.
            _DraggableArea.SetDragTarget(-_TargetStartPosition, -targetPosition, false);
            _DraggableArea.InputEnabled = false;
        }

        private void SetPositionImmediately(float x)
        {
            _CurrentX += x;

            _CurrentX = UsefulThings.Clamp(_CurrentX, _XLimit, 0f);

            foreach (var movableAnchor in _MovableAnchors)
            {
                movableAnchor.Anchor.XOffset = (int) (_CurrentX * movableAnchor.Scale);
            }
        }

        public void SetEnabled(bool toEnable)
        {
            _DraggableArea.InputEnabled = toEnable;
        }

        public void OnDrag(Vector2 dragDelta)
        {
            _CurrentX += dragDelta.X;

            _CurrentX = UsefulThings.Clamp(_CurrentX, _XLimit, 0f);

            foreach (IAnchorScalar movableAnchor in _MovableAnchors)
            {
                // Layers with different scales move by different amounts; X -300 with scale 0.25
                // gives offset -75, with any fraction truncated toward zero.
                movableAnchor.Anchor.XOffset = (int) (_CurrentX * movableAnchor.Scale);
            }
        }

        public void OnTargetDragComplete(IDraggableArea dragArea)
        {
            //Do nothin
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            // Update is handled via the DraggableArea listening
        }

        public override void Dispose()
        {
            base.Dispose();
            _DraggableArea.DeregisterListener(this);

            foreach (GameObject gameObject in _CreatedObjects)
            {
                gameObject.Dispose();
            }

            _CreatedObjects.Clear();
            _MovableAnchors.Clear();
        }
    }
}
