/*
 * Carries a project name and an endpoint with a client version range, given as a minimum and a
 * maximum System.Version.
 */
using System;

namespace Core.Data.Server.Responses{
    public class AnnounceCompatibilityResponse{
        public string Project{ get; }
        public string EndPoint{ get; }
        public ClientCompatibilityResponse ClientCompatibility{ get; }

        public AnnounceCompatibilityResponse(string project, string endpoint, ClientCompatibilityResponse clientCompatibility){
            Project = project;
            EndPoint = endpoint;
            ClientCompatibility = clientCompatibility;
        }
    }

    public class ClientCompatibilityResponse{
        public Version MinVersion{ get; }
        public Version MaxVersion{ get; }

        /// <summary>
        /// Each argument goes to its matching property; the order of assignment has no effect.
        /// </summary>
        public ClientCompatibilityResponse(Version minVersion, Version maxVersion){
            MaxVersion = maxVersion;
            MinVersion = minVersion;
        }
    }
}
