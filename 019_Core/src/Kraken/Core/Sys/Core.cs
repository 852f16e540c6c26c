using System.Diagnostics;

namespace Kraken.Core.Sys
{
	public static class Core
	{
		private static Stopwatch _Stopwatch = Stopwatch.StartNew();
		private static double _LastProcessMs;

		internal static void Dispose()
		{
		}
		internal static void EngineInitialise()
		{
		}

		internal static void EngineDeInitialise()
		{
		}

		/// <summary>
		/// Gets the CPU usage of the current process as a fraction of the time elapsed since the last call
		/// </summary>
		internal static double GetProcessCpuUsage()
		{
			double processCpuMs = Process.GetCurrentProcess().TotalProcessorTime.TotalMilliseconds;
			// CPU ms over wall ms since the previous call, or since class load on the first; 150
			// over 100 gives 1.5, possible with several cores.
			double ret = (processCpuMs - _LastProcessMs) / _Stopwatch.Elapsed.TotalMilliseconds;
			_LastProcessMs = processCpuMs;
			_Stopwatch = Stopwatch.StartNew();

			return ret;
		}
	}
}
