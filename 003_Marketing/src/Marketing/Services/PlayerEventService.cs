/*
 * Routes player events through the shared EventsService. Both TriggerEvent overloads publish under
 * GameEvents.PlayerEvent. Initialise hooks OnEvent to that event, and OnEvent passes each payload
 * to every registered handler in the order they were added. Handlers receive nothing until
 * Initialise has hooked OnEvent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Data.GameEvents;
using Core.Interfaces.Core.GameEvents;
using Kraken.Core.Events;
using static Core.Common.Events.Defined;

namespace Marketing.Services
{
    public sealed class PlayerEventService : IPlayerEventService
    {
        private readonly List<IPlayerEventHandler> _Handlers = new List<IPlayerEventHandler>();

        private void OnEvent(object data)
        {
            // This is a direct cast, so a payload of another type throws InvalidCastException
            // instead of being skipped.
            var playerEvent = (PlayerEvent)data;
            ProcessEventData(playerEvent);
        }

        private void ProcessEventData(PlayerEvent eventData)
        {
            foreach (var handler in _Handlers)
            {
                handler.Process(eventData);
            }
        }

        public void Initialise(params IPlayerEventHandler[] handlers)
        {
            EventsService.HookEvent(GameEvents.PlayerEvent, OnEvent);
            // Where is evaluated lazily and reads _Handlers while the loop adds to it, so a
            // handler passed twice in the arguments is added only once.
            foreach (var handler in handlers.Where(handler => !_Handlers.Contains(handler)))
            {
                _Handlers.Add(handler);
            }
        }

        public void AddHandler(IPlayerEventHandler handler)
        {
            if (!_Handlers.Contains(handler))
            {
                _Handlers.Add(handler);
            }
        }

        public void TriggerEvent(PlayerEvent pEvent)
        {
            EventsService.TriggerEvent(GameEvents.PlayerEvent, pEvent);
        }

        public void TriggerEvent(PlayerEvent.Type type, object data = null)
        {
            // The type and optional data are wrapped in a new PlayerEvent, so callers do not have
            // to build one.
            EventsService.TriggerEvent(GameEvents.PlayerEvent, new PlayerEvent(type, data));
        }
    }
}
