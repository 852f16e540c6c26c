/*
 * Lets enum fields carry a display name through an attribute, and reads that name back for a
 * journey step by reflection.
 */
using System;
using System.Linq;
using System.Reflection;

namespace Core.Data.PlayerJourney {
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class PlayerStepName : Attribute {
        public string Name { get; }
        
        public PlayerStepName(string name)
        {
            this.Name = name;
        }
    }

    public static class PlayerJourneyExtensions {
        public static string GetName(this PlayerJourneyStep step)
        {
            // Only values defined in the enum reach the reflection lookup; any other numeric value
            // falls through and returns null.
            var steps = Enum.GetValues(typeof(PlayerJourneyStep)).OfType<PlayerJourneyStep>().ToArray();
            foreach (var st in steps)
            {
                if (st == step)
                    return step.GetType().GetMember(step.ToString())[0].GetCustomAttribute<PlayerStepName>()?.Name;
            }

            return null;
        }
    }
}
