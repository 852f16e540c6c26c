/*
 * Converts the service's reply objects into the program's own response and version types.
 */
using Core.Data.Server.Responses;
using QuateTro.Apis.Midavik.v1.Data;
using Version = System.Version;

namespace AnnounceServer
{
    internal static class ServerExtensions
    {
        internal static AnnounceCompatibilityResponse ToData(this AnnounceResponse response)
        {
            // Endpoints, ServerCompatiblityVersion and its Min and Max versions are used without
            // null checks, so a reply missing any of them throws here.
            return new AnnounceCompatibilityResponse(response.Endpoints.Project, response.Endpoints.Endpoint, response.ServerCompatiblityVersion.ToData());
        }

        internal static Version ToData(this QuateTro.Apis.Midavik.v1.Data.Version version)
        {
            // Missing components become 0, so a reply with only Major 2 yields 2.0.0.
            return new Version((int) (version.Major ?? 0), (int) (version.Minor ?? 0), (int) (version.Patch ?? 0));
        }

        internal static ClientCompatibilityResponse ToData(this VersionData serverCompat)
        {
            return new ClientCompatibilityResponse(serverCompat.MinVersion.ToData(), serverCompat.MaxVersion.ToData());
        }
    }
}
