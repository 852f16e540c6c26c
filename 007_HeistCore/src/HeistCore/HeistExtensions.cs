/*
 * Reads the heist name from the ScenarioAttribute on a scenario's runtime type or on a given
 * scenario type, and yields null when the attribute is absent.
 */
using System.Reflection;
using Core.Common.Attributes.Heist;
using Core.Interfaces.Heist;

namespace HeistCore
{
    public static class HeistExtensions
    {
        public static string HeistName(this IHeistScenario<IHeistModel> scenario)
        {
            return scenario.GetType().GetCustomAttribute<ScenarioAttribute>()?.HeistName;
        }

        public static string HeistName<T>() where T: IHeistScenario<IHeistModel>
        {
            return typeof(T).GetCustomAttribute<ScenarioAttribute>()?.HeistName;
        }
    }
}
