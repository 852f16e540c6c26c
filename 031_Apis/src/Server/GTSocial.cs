/*
 * Extends the generated API service so that every request goes to a URI built from the static
 * project and version values set by CoreServer.Initialise.
 */
using Google.Apis.Services;
using Kraken.Core.GameLogic;

using QuateTro.Apis.Midavik.v1;

namespace Server
{
    public class GTSocial : MidavikService
    {
        public override string BaseUri
        {
            get
            {
                // An INI ServerAddress wins. Otherwise an empty version targets the project's
                // default appspot host and any other version adds a "version-dot-" prefix.
                return DataManager.GetINIValue("ServerAddress") is string address ? address + "_ah/api/midavik/v1/" : string.IsNullOrEmpty(ServerVersion)
                    ? "https://" + Project + ".appspot.com/_ah/api/midavik/v1/"
                    : "https://" + ServerVersion + "-dot-" + Project + ".appspot.com/_ah/api/midavik/v1/";
            }
        }

        internal static string ServerVersion { get; set; } = "announce";

        internal static string Project { get; set; } = "announce-example-project";

        public GTSocial(BaseClientService.Initializer initializer) : base(initializer)
        {
        }
    }
}
