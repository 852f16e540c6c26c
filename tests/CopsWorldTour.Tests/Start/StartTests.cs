using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using MidavikServer;
using Xunit;

namespace CopsWorldTour.Tests.Start
{
	public class StartTests
	{
		internal static int FreePort()
		{
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		static void CopyFolder(string from, string to)
		{
			foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
			{
				string target = Path.Combine(to, Path.GetRelativePath(from, file));
				Directory.CreateDirectory(Path.GetDirectoryName(target));
				File.Copy(file, target);
			}
		}

		[Fact]
		public void TheAppStartsThroughMainActivityAcceptsGdprByATapAndReachesTheTownWithTheServersBuildings()
		{
			// The app's assets as the host installs them, with the server setting pointed at this test's server
			string root = Path.Combine(Path.GetTempPath(), "cwt-start-" + Guid.NewGuid().ToString("N"));
			string assets = Path.Combine(root, "Assets");
			CopyFolder(Path.Combine(AppContext.BaseDirectory, "Assets"), assets);
			string address = $"http://127.0.0.1:{FreePort()}/";
			string ini = Path.Combine(assets, "Engine.ini");
			File.WriteAllLines(ini, File.ReadAllLines(ini).Select(l => l.StartsWith("ServerAddress=") ? "ServerAddress=" + address : l));

			var server = new GameServer(assets);
			server.Start(address);
			var lines = new BlockingCollection<string>();
			var host = Process.Start(new ProcessStartInfo("dotnet", $"\"{Path.Combine(AppContext.BaseDirectory, "AndroidHost.dll")}\" \"{assets}\" \"{Path.Combine(root, "files")}\"")
			{
				RedirectStandardInput = true,
				RedirectStandardOutput = true,
				UseShellExecute = false
			});
			host.OutputDataReceived += (s, e) => { if (e.Data != null) lines.Add(e.Data); };
			host.BeginOutputReadLine();
			try
			{
				string WaitFor(string text, int seconds = 90)
				{
					var timeout = DateTime.UtcNow.AddSeconds(seconds);
					while (DateTime.UtcNow < timeout)
						if (lines.TryTake(out string line, TimeSpan.FromSeconds(1)) && line.Contains(text)) return line;
					throw new TimeoutException("The start never logged: " + text);
				}

				WaitFor("Startup: local packs loaded");
				WaitFor("Startup: version check");
				WaitFor("Startup: GDPR popup shown");
				// as a player would, tap the accept button until the popup, once it has animated in, takes it
				for (int tries = 0; ; tries++)
				{
					host.StandardInput.WriteLine("tap 960 800");
					try { WaitFor("Startup: GDPR accepted", 2); break; }
					catch (TimeoutException) when (tries < 20) { }
				}
				WaitFor("Startup: initial settings applied");
				string town = WaitFor("CoreTownState: town");

				Assert.Equal("[NOTICE] CoreTownState: town T01, buildings G01 (open), G02 (locked), G03 (locked), HF01 (heist), HF02 (heist), HF03 (heist)", town);

				// the host's screen lists the town's buildings with the point a tap reaches them at, under the journey page
				host.StandardInput.WriteLine("screen");
				Assert.Matches(@"^  tap \d+ \d+  G01Button \(Button\) area 400,496 to 600,800 under .*PlayerJourneyPopup \(PlayerJourneyPopupImpl\)", WaitFor("G01Button"));
			}
			finally
			{
				host.Kill(true);
				server.Stop();
				Directory.Delete(root, true);
			}
		}
	}
}
