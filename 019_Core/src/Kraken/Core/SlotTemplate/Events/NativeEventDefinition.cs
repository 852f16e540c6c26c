/*
 * Collects every public static EventHandle field from the nested classes of the given types,
 * rejects repeated names, and defines each collected handle with EventsService as a GAME event.
 * The static list doubles as the record of what has been defined. DefineAllEvents does nothing
 * while the list holds handles, and UnDefineAllEvents undefines them all and empties it, which
 * allows defining again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Kraken.Core.Events;

namespace Kraken.Core.SlotTemplate.Events
{
    /*
     * +-+-+-+-+-+-+ +-+-+-+-+-+
     * |E|v|e|n|t|s| |A|P|I|   |
     * +-+-+-+-+-+-+ +-+-+-+-+-+
     *
     * This file defines all the static EventHandle fields declared in the nested classes
     * of the given event definition classes (such as "DefinedTemplateEvents") with the EventsService.
     * Every EventHandle name must be unique.
     */
    public class NativeEventDefinition
    {
        private static readonly List<EventHandle> _AllEventHandles = new List<EventHandle>();

        public static void DefineAllEvents(Type[] eventDefClasses)
        {
            // A second call is ignored, even when passed different types, until UnDefineAllEvents
            // empties the list.
            if(_AllEventHandles.Count>0)
                return;

            foreach (var type in eventDefClasses)
            {
                RegisterAllEventsFrom(type);
            }
            // Definition starts only after every type has been scanned, so a duplicate name throws
            // before any handle reaches EventsService.
            foreach (var eventHandle in _AllEventHandles)
            {
                EventsService.DefineEvent(eventHandle, EventsService.EventType.GAME);
            }
        }

        public static void UnDefineAllEvents()
        {
            if(_AllEventHandles.Count==0)
                return;

            foreach (var eventHandle in _AllEventHandles)
            {
                EventsService.UnDefineEvent(eventHandle);
            }
            _AllEventHandles.Clear();
        }

        private static void RegisterAllEventsFrom(Type eventsType)
        {
            foreach (var intTypes in eventsType.GetNestedTypes())
            {
                foreach (var temp in GetStaticEventsFromClass(intTypes))
                {
                    // Compares against handles from all types scanned so far, not only the current
                    // nested class; the first match is named in the message.
                    var dup = _AllEventHandles.Where(s => s.Name.Equals(temp.Name)).ToList();
                    if (dup.Any())
                        throw new Exception($"EventHandle {temp.Name} inside {intTypes.Name} " +
                                            $"has an already defined EventHandle.Name. The duplicate name is \"{dup.First().Name}\". " +
                                            $"Please ensure each EventHandle name is unique");
                    _AllEventHandles.Add(temp);
                }
            }
        }

        private static List<EventHandle> GetStaticEventsFromClass(Type obj)
        {
            var eh = new List<EventHandle>();

            //Get all fields
            foreach (var field in obj.GetFields(BindingFlags.Static | BindingFlags.Public).Where(f=>f.FieldType == typeof(EventHandle)))
            {
                eh.Add((EventHandle)field.GetValue(null));
            }

            return eh;
        }
    }
}
