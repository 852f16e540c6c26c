/*
 * Immutable record of one asset pack's name, its platform, an asset version number and an app
 * version, all set once through the constructor.
 */
namespace Core.Data.Server.Responses{
    public class AssetVersionData{
        public string AssetPackName{ get; }
        public string Platform{ get; }
        public long AssetVersion{ get; }
        public long AppVersion{ get; }

        public AssetVersionData(string assetPackName, string platform, long assetVersion, long appVersion){
            AssetPackName = assetPackName;
            Platform = platform;
            AssetVersion = assetVersion;
            AppVersion = appVersion;
        }
    }
}
