/*
 * Extension methods that read the scenario type's ScenarioAttribute LoadData as consecutive pairs.
 * LoadHeist passes each pair to the server content loader, and UnloadHeist unloads the asset pack
 * named by each pair's second element. The scenario's type must carry that attribute.
 */
using System.Reflection;
using Core.Common.Attributes.Heist;
using Core.Interfaces.Heist;
using Core.Interfaces.Server.Content;
using Kraken.Core.Assets;

namespace HeistCore.Data
{
    public static class RemoteHeistPackExtensions
    {
        //  --  Extension Methods  --

        /// <summary>
        /// Loads all heist data needed for the scenario
        /// </summary>
        public static void LoadHeist(this IHeistScenario<IHeistModel> scenario, IServerContent loader)
        {
            var data = scenario.GetType().GetCustomAttribute<ScenarioAttribute>().LoadData;

            // Stepping by two up to Length - 1 skips a trailing unpaired entry, so five entries
            // give the pairs (0,1) and (2,3).
            for (var i = 0; i < data.Length - 1; i += 2)
                loader.LoadContent(data[i], data[i + 1]);
        }

        public static void UnloadHeist(this IHeistScenario<IHeistModel> scenario, IServerContent loader)
        {
            var data = scenario.GetType().GetCustomAttribute<ScenarioAttribute>().LoadData;

            for (var i = 0; i < data.Length - 1; i += 2)
                AssetPack.UnloadAssetPack(data[i + 1]);
        }
    }
}
