/*
 * Writes each player event to the console on a new line, using the event's string form.
 */
using Core.Data.GameEvents;
using Core.Interfaces.Core.GameEvents;

using System;



#pragma warning disable 1591
namespace Marketing.Loggers
{
    public sealed class PlayerEventConsoleHandler : IPlayerEventHandler
    {
        public void Process(PlayerEvent eventData)
        {
            Console.WriteLine($"\n{eventData}");
        }
    }
}
