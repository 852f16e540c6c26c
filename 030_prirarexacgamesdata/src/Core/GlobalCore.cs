/*
 * Holds the single process-wide mediator, which SetMappings builds once from the object mappings
 * and the static Mediator property exposes.
 */
using System;
using Core.Interfaces;
using Core.Mediator;
using static Kraken.Core.UsefulThings;

namespace Core
{
    /// <summary>
    /// Manages everything that is shared among the entire client 
    /// </summary>
    [Preserve] public class GlobalCore
    {
        private static bool _MappingsSet;

        [Preserve]
        public static IMediator Mediator { get; private set; }

        public static void SetMappings<T>(ObjectMappings mappings) where T : IMediator
        {
            if (_MappingsSet)
            {
                throw new Exception("ObjectMappings have already been set");
            }
            // The flag is set before the mediator is built, so a second call throws even if the
            // first one failed during creation.
            _MappingsSet = true;


            if (Mediator != null)
            {
                throw new Exception("Mediator created already");
            }
            // T needs a public constructor that takes ObjectMappings; otherwise
            // Activator.CreateInstance throws MissingMethodException.
            Mediator = (T) Activator.CreateInstance(typeof(T), mappings);
        }
    }
}
