/*
 * Records one player action as an event: a type from the enum below, an optional untyped payload
 * and a UTC timestamp, all set only by the constructor.
 */
using System;

namespace Core.Data.GameEvents {
    [Serializable]
    public sealed class PlayerEvent
    {
        public enum Type
        {
            GAME_LAUNCH,
            LEVEL_UP,
            LOCATION_CHANGED,
            BUTTON_PRESS,
            FIRST_PURCHASE,
            PURCHASE_SUCCESS,
            PURCHASE_FAIL,
            TOWN_UNLOCKED,
            KEYS_SPENT,
            FREE_CREDIT_CLAIMED,
            HEIST_UNLOCK_CONFIRM,
            HEIST_TUTORIAL_CONFIRM,
            HEIST_TUTORIAL_SKIP,
            HEIST_STAGE_COMPLETE,
            HEIST_SUCCEED,
            HEIST_FAILED,
            TICKET_CLAIMED,
            KEY_CLAIMED,
            SESSION_ENDED
        }

        public Type     EventType { get; private set; }
        /// <summary>
        /// Payload type depends on the event type and may be null; consumers must cast it
        /// themselves.
        /// </summary>
        public object   Data      { get; private set; }
        public DateTime TimeStamp { get; private set; }


        public PlayerEvent(Type type, object data = null)
        {
            this.EventType = type;
            this.Data      = data;
            // Stamped at construction in UTC, so it marks creation time, not dispatch time.
            this.TimeStamp = DateTime.UtcNow;
        }


        public override string ToString()
        {
            // Null Data renders as an empty value; TimeStamp uses default DateTime formatting for
            // the current culture.
            return $"Event Type : {EventType}\nEvent Data : {Data}\nEvent Time : {TimeStamp}\n";
        }
    }
}
