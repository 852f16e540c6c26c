/*
 * Lets layout containers be moved with the mouse at run time once Init has hooked the three mouse
 * events. Holding left Shift while pressing grabs the first unlocked container under the pointer,
 * which then follows the pointer until release or until Shift is let go. Holding left Control
 * while pressing toggles a lock on the first container under the pointer, so Shift-grabs skip it.
 * All state is static and shared, and StaticDispose clears the drag and every lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kraken.Core.Events;
using Kraken.Core.Events;
using Kraken.Core.Input;
using Kraken.Core.Layout;
using OpenTK;

namespace Kraken.Core.Debugging
{
    static class LayoutAdjuster
    {
        /// <summary>
        /// Containers skipped by Shift-grabs; toggled by Control-clicks and emptied by
        /// StaticDispose.
        /// </summary>
        static readonly List<Container> _LockedContainers = new List<Container>();
        static bool _IsGrabbing = false;
        static Vector2 _StartGrabPosition;
        static Vector2 _StartContainerPosition;
        static Container _ContainerBeingDragged;

        public static void Init()
        {
            EventsService.HookEvent(Defined.Input.MousePressed, GrabMouseEvent);
            EventsService.HookEvent(Defined.Input.MouseMoved, MoveMouseEvent);
            EventsService.HookEvent(Defined.Input.MouseReleased, ReleaseMouseEvent);
        }

        static void MoveMouseEvent(object data)
        {
            if (!_IsGrabbing)
            {
                return;
            }

            if(_ContainerBeingDragged == null)
            {
                _IsGrabbing = false;
                return;
            }

            // Letting go of Shift mid-drag drops the container where it is.
            if (_IsGrabbing && !Keyboard.IsKeyDown(Keyboard.Key.SHIFT_LEFT))
            {
                _IsGrabbing = false;
                _ContainerBeingDragged = null;
                return;
            }

            if (_IsGrabbing)
            {
                object[] newData = (object[]) data;
                Vector2 newPos = new Vector2((float) newData[0], (float) newData[1]);
                // New position is start position plus pointer movement; a container at (100, 50)
                // grabbed at (120, 60) with the pointer now at (150, 90) moves to (130, 80).
                Vector2 posOffset = _StartContainerPosition + (newPos - _StartGrabPosition);
                _ContainerBeingDragged.SetPosition(posOffset.X, posOffset.Y);
                return;
            }
        }

        public static void Update(TimeSpan timeSinceUpdate)
        {
            
        }


        public static void GrabMouseEvent(object data)
        {
            
            float x = (float)((object[])data)[0];
            float y = (float)((object[])data)[1];
            if (Keyboard.IsKeyDown(Keyboard.Key.SHIFT_LEFT))
            {
                _IsGrabbing = true;
                _StartGrabPosition = new Vector2(x, y);
                // Locked containers are filtered out first, then the first container whose bounds
                // contain the point, edges included, is grabbed.
                IEnumerable<Container> containers = Container.GetAllKnownContainers().Where(container => !_LockedContainers.Contains(container));
                foreach (Container container in containers)
                {
                    if (container.X <= x && container.Y <= y && container.Right >= x && container.Bottom >= y)
                    {
                        _ContainerBeingDragged = container;
                        // Stored so moves add pointer deltas to it rather than snapping the
                        // container to the pointer.
                        _StartContainerPosition = container.GetPosition(true);
                        break;
                    }
                }
            }
            // Runs independently of the Shift branch, so pressing with both keys can grab and
            // toggle a lock in one click.
            if (Keyboard.IsKeyDown(Keyboard.Key.CONTROL_LEFT))
            {
                _StartGrabPosition = new Vector2(x, y);
                IEnumerable<Container> containers = Container.GetAllKnownContainers();
                foreach (Container container in containers)
                {
                    if (container.X <= x && container.Y <= y && container.Right >= x && container.Bottom >= y)
                    {
                        // Toggles the lock on the first container hit and stops there.
                        if (_LockedContainers.Contains(container))
                        {
                            _LockedContainers.Remove(container);
                            break;
                        }
                        else
                        {
                            _LockedContainers.Add(container);
                            break;
                        }
                    }
                }
            }
            // With no container hit, grabbing is cancelled so MoveMouseEvent returns at once.
            if (_ContainerBeingDragged == null)
            {
                _IsGrabbing = false;
            }
        }

        public static void ReleaseMouseEvent(object data)
        {
            // Any release ends the drag, whether or not Shift is still held.
            _IsGrabbing = false;
            _ContainerBeingDragged = null;
        }

        public static void StaticDispose()
        {
            _ContainerBeingDragged = null;
            _LockedContainers.Clear();
        }
    }
}
