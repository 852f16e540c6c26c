/*
 * Collects every player event it receives in a queue and calls SaveToJson when an event of type
 * SESSION_ENDED arrives.
 */
using System;
using System.Collections.Generic;
using Core.Data.GameEvents;
using Core.Interfaces.Core.GameEvents;


namespace Marketing.Loggers
{
    public sealed class PlayerEventJsonHandler : IPlayerEventHandler
    {
        private readonly string _FilePath;
        private readonly Queue<PlayerEvent> _Events = new Queue<PlayerEvent>();

        public void Process(PlayerEvent eventData)
        {
            // The event is queued before the type check, so the session-ending event is already in
            // the queue when SaveToJson runs.
            _Events.Enqueue(eventData);

            if (eventData.EventType == PlayerEvent.Type.SESSION_ENDED)
            {
                SaveToJson();
            }
        }

        private void SaveToJson()
        {
        }
    }
}
