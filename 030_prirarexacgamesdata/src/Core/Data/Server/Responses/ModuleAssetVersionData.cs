namespace Core.Data.Server.Responses
{
    /// <summary>
    /// Identifies an asset pack build by name, platform, endpoint and three version numbers, and
    /// formats them as one dotted string.
    /// </summary>
    public class ModuleAssetVersionData
    {
        public string AssetPackName { get; }
        public string Platform      { get; }
        public long   AssetVersion  { get; }
        public long ModuleVersion { get; }
        public long PatchVersion { get; }
        public string Endpoint { get; }

        /// <summary>
        /// The version argument is stored as AssetVersion, and moduleVersion precedes it in the
        /// parameter list.
        /// </summary>
        public ModuleAssetVersionData
            (string assetPackName, string platform, long moduleVersion, long version, long patchVersion, string endpoint)
        {
            this.AssetPackName = assetPackName;
            this.Platform = platform;
            this.ModuleVersion = moduleVersion;
            this.AssetVersion = version;
            this.PatchVersion = patchVersion;
            this.Endpoint = endpoint;
        }

        /// <summary>
        /// Order is name, platform, endpoint, module, asset, patch; "ui", "android", "e", 3, 12, 1
        /// gives "ui.android.e.3.12.1".
        /// </summary>
        public override string ToString()
            => $"{this.AssetPackName}.{this.Platform}.{this.Endpoint}.{this.ModuleVersion}.{this.AssetVersion}.{this.PatchVersion}";
    }
}
