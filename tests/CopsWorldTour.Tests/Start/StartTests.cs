using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using MidavikServer;
using Newtonsoft.Json.Linq;
using Sbatman.Serialize;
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

		/// <summary>
		/// The host on the app's assets as it installs them, with the server setting pointed at a server of its own (on the
		/// default data file, or on what data changes there), and a files folder of its own
		/// </summary>
		private sealed class Host : IDisposable
		{
			public readonly string Files;
			private readonly string _Root = Path.Combine(Path.GetTempPath(), "cwt-start-" + Guid.NewGuid().ToString("N"));
			private readonly GameServer _Server;
			private readonly Process _Process;
			private readonly BlockingCollection<string> _Lines = new BlockingCollection<string>();

			public Host(Action<string> saved = null, string data = null)
			{
				string assets = Path.Combine(_Root, "Assets");
				CopyFolder(Path.Combine(AppContext.BaseDirectory, "Assets"), assets);
				string address = $"http://127.0.0.1:{FreePort()}/";
				string ini = Path.Combine(assets, "Engine.ini");
				File.WriteAllLines(ini, File.ReadAllLines(ini).Select(l => l.StartsWith("ServerAddress=") ? "ServerAddress=" + address : l));
				Files = Path.Combine(_Root, "files");
				Directory.CreateDirectory(Files);
				saved?.Invoke(Files);

				string dataFile = null;
				if (data != null)
				{
					JObject changes = JObject.Parse(data);
					changes["Base"] = Path.Combine(AppContext.BaseDirectory, "MidavikData.json");
					File.WriteAllText(dataFile = Path.Combine(_Root, "Data.json"), changes.ToString());
				}

				_Server = new GameServer(assets, dataFile);
				_Server.Start(address);
				_Process = Process.Start(new ProcessStartInfo("dotnet", $"\"{Path.Combine(AppContext.BaseDirectory, "AndroidHost.dll")}\" \"{assets}\" \"{Files}\"")
				{
					RedirectStandardInput = true,
					RedirectStandardOutput = true,
					UseShellExecute = false
				});
				_Process.OutputDataReceived += (s, e) => { if (e.Data != null) _Lines.Add(e.Data); };
				_Process.BeginOutputReadLine();
			}

			public void Type(string line) => _Process.StandardInput.WriteLine(line);

			/// <summary>
			/// As a player would, taps the GDPR popup's accept button until the popup, once it has animated in, takes it
			/// </summary>
			public void AcceptGdpr()
			{
				for (int tries = 0; ; tries++)
				{
					Type("tap 960 800");
					try { WaitFor("Startup: GDPR accepted", 2); break; }
					catch (TimeoutException) when (tries < 20) { }
				}
			}

			/// <summary>
			/// The line of the next screen that names an object
			/// </summary>
			public string Screen(string name)
			{
				Type("screen");
				return WaitFor(name);
			}

			/// <summary>
			/// Does a step every fifth of a second, for up to ten seconds, until what it returns is what is awaited
			/// </summary>
			public string Until(Func<string> step, Func<string, bool> awaited)
			{
				string result = step();
				for (int tries = 0; !awaited(result) && tries < 50; tries++)
				{
					Thread.Sleep(200);
					result = step();
				}
				return result;
			}

			public string WaitFor(string text, int seconds = 90)
			{
				var timeout = DateTime.UtcNow.AddSeconds(seconds);
				while (DateTime.UtcNow < timeout)
					if (_Lines.TryTake(out string line, TimeSpan.FromSeconds(1)) && line.Contains(text)) return line;
				throw new TimeoutException("The start never logged: " + text);
			}

			public void Dispose()
			{
				_Process.Kill(true);
				_Server.Stop();
				Directory.Delete(_Root, true);
			}
		}

		[Fact]
		public void TheAppStartsThroughMainActivityAcceptsGdprByATapAndReachesTheTownWithTheServersBuildings()
		{
			using var host = new Host();
			host.WaitFor("Startup: local packs loaded");
			host.WaitFor("Startup: version check");
			host.WaitFor("Startup: GDPR popup shown");
			host.AcceptGdpr();
			host.WaitFor("Startup: initial settings applied");
			string town = host.WaitFor("CoreTownState: town");

			Assert.Equal("[NOTICE] CoreTownState: town T01, buildings G01 (open), G02 (locked), G03 (locked), HF01 (heist), HF02 (heist), HF03 (heist)", town);

			// the host's screen lists the town's buildings with the point a tap reaches them at, under the journey page once it opens
			string g01 = host.Until(() => host.Screen("G01Button"), line => line.Contains("PlayerJourneyPopup"));
			Assert.Matches(@"^  tap \d+ \d+  G01Button \(Button\) area 400,496 to 600,800 under .*PlayerJourneyPopup \(PlayerJourneyPopupImpl\)", g01);
		}

		/// <summary>
		/// The store opened from the town's top bar when the server's store data holds no sale: the limited offer, which has no
		/// product, stays hidden with its claim button off, so a tap where that button stands leaves the store open, and the
		/// store's close button then takes the player back to the town
		/// </summary>
		[Fact]
		public void WithNoSaleInTheStoreDataATapWhereTheLimitedOffersClaimStandsLeavesTheStoreOpen()
		{
			using var host = new Host(data: "{ \"Store\": { \"LimitedTimeOffer\": -1 } }");
			host.WaitFor("Startup: GDPR popup shown");
			host.AcceptGdpr();
			host.WaitFor("CoreTownState: town");
			host.Until(() => host.Screen("G01Button"), line => line.Contains("PlayerJourneyPopup"));
			host.Until(() => { host.Type("tap 1508 188"); return host.Screen("G01Button"); }, line => !line.Contains("PlayerJourneyPopup"));
			host.Type("tap 1356 44");
			string close = host.Until(() =>
			{
				host.Type("screen");
				try { return host.WaitFor("StoreExitBtn-Button", 2); }
				catch (TimeoutException) { return null; }
			}, line => line != null);
			Assert.NotNull(close);
			// the time a limited offer takes to run in where there is one
			Thread.Sleep(4000);

			// the tap goes to the store, which stays open until its close button takes the player back to the town
			host.Type("tap 1436 828");
			host.Type(close.Substring(2, close.IndexOf("  ", 2) - 2));
			string g01 = host.Until(() => host.Screen("G01Button"), line => line.Contains("tap 500 644"));
			Assert.Equal("  tap 500 644  G01Button (Button) area 400,496 to 600,800", g01);
		}

		[Fact]
		public void AfterAnUpdateTheTownOpensUnderTheChangelogWhichItsConfirmButtonDismisses()
		{
			// the player's saved data as an earlier version of the app left it (DataManager's form): launched, GDPR accepted,
			// and no changelog of this version seen
			using var host = new Host(files =>
			{
				var saved = new Packet(9968, 128);
				saved.Add(true);
				saved.Add("ENG#HasFirstLaunched");
				saved.Add(true);
				saved.Add("GME#GDPRAccepted");
				saved.Add(true);
				byte[] bytes = saved.ToByteArray();
				File.WriteAllBytes(Path.Combine(files, "EngineData"), BitConverter.GetBytes(bytes.Length).Concat(bytes).ToArray());
			});
			host.WaitFor("CoreTownState: town");
			string g01 = host.Until(() => host.Screen("G01Button"), line => line.Contains("AppUpdate"));
			Assert.EndsWith("G01Button (Button) area 400,496 to 600,800 under AppUpdatePressHandler (PressHandler)", g01);

			// tap the confirm button until the popup, once it has animated in, takes it and goes
			g01 = host.Until(() => { host.Type("tap 960 800"); return host.Screen("G01Button"); }, line => !line.Contains("AppUpdate"));
			Assert.DoesNotContain("AppUpdate", g01);
		}
	}
}
