/*
 * Builds two display strings: the assembly version cut to major.minor.build, and a short server
 * label chosen from the server's project and endpoint names. The server is fetched from the global
 * mediator on first use and cached. Unlisted combinations fall back to "project.endpoint".
 */
using System;
using Core;
using Core.Interfaces.Core.Data;
using Core.Interfaces.Server;

namespace LobbyCore
{
    /// <summary>
    /// Used to acquire version text.
    /// </summary>
    public sealed class VersionHandler : IVersionHandler
    {
        private readonly string _VersionText;
        private IServer _Server;

        public VersionHandler()
        {
            var assemblyName = new System.Reflection.AssemblyName(typeof(VersionHandler).Assembly.FullName);
            
            _VersionText = $"{assemblyName.Version.Major}.{assemblyName.Version.Minor}.{assemblyName.Version.Build}";
        }

        public string GetVersion()
        {
            return _VersionText;
        }

        /// <summary>
        /// Needs GlobalCore.Mediator to be installed before the first call.
        /// </summary>
        public string GetServer()
        {
            if (_Server == null)
            {
                _Server = GlobalCore.Mediator.GetService<IServer>();
            }

            // This project maps to the same label whatever its endpoint.
            if (_Server.ServerProject == "announce-lobby-backend-europe")
            {
                return "a1";
            }

            // An endpoint not listed under a matched project falls through to the combined
            // fallback below.
            if (_Server.ServerProject == "lobby-backend-europe")
            {
                if (_Server.ServerEndPoint == "stagingalpha")
                {
                    return "s.a";
                }
                
                if (_Server.ServerEndPoint == "stagingbeta")
                {
                    return "s.b";
                }
            }
            else if (_Server.ServerProject == "live-lobby-backend-europe")
            {
                if (_Server.ServerEndPoint == "external")
                {
                    return "p.e";
                }
                
                if (_Server.ServerEndPoint == "production")
                {
                    return "p";
                }
            }
            
            // Example: project "x" with endpoint "y" gives "x.y".
            return _Server.ServerProject + "." + _Server.ServerEndPoint;
        }
    }
}
