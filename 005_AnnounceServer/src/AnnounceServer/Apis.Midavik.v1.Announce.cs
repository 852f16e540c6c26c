/*
 * Sends a version announcement to the remote service and hands the converted compatibility reply
 * to a callback. Announce runs the request on a pool thread, converts the reply with the ToData
 * extensions, and reports any exception as a null result. The nested service subclass chooses the
 * base address the request is sent to.
 */
using System;
using System.Threading.Tasks;
using Core.Data;
using Core.Data.Server.Responses;
using Core.Interfaces.Announce;
using Google.Apis.Services;
using Kraken.Core.GameLogic;
using Version = System.Version;

namespace AnnounceServer
{
    public class LobbyAnnouncer : IAnnouncer
    {
        private readonly QuateTro.Apis.Midavik.v1.MidavikService _Service;

        public LobbyAnnouncer()
        {
            _Service = new AnnounceService(new BaseClientService.Initializer()
            {
                ApplicationName = "AnnounceServer"
            });
        }

        public void Announce(Version newVersion, Action<AnnounceCompatibilityResponse> onComplete)
        {
            Task.Run(() =>
            {
                try
                {
                    // The Build component of newVersion is sent as the patch parameter, and
                    // Execute blocks this pool thread until the reply arrives.
                    var result = new QuateTro.Apis.Midavik.v1.MidavikResource.AnnounceResource.AnnounceRequestRequest(_Service, newVersion.Major, newVersion.Minor, newVersion.Build).Execute();
                    onComplete?.Invoke(result.ToData());
                }
                catch (Exception)
                {
                    onComplete?.Invoke(null);
                }
            });
        }
        private class AnnounceService : QuateTro.Apis.Midavik.v1.MidavikService 
        {
            public static string ServerVersion { get; set; } = "announce";
            public static string Project { get; set; } = "notify-gamehub";
            public override string BaseUri
            {
                get
                {
                    return DataManager.GetINIValue("ServerAddress") is string address ? address + "_ah/api/midavik/v1/" : (string.IsNullOrEmpty(ServerVersion) ? $"https://{Project}.example/_ah/api/midavik/v1/" : $"https://{ServerVersion}-dot-{Project}.example/_ah/api/midavik/v1/");
                }
            }
            public AnnounceService(BaseClientService.Initializer initializer) : base(initializer)
            {

            }
        }
    }
}
