/*
 * Writes log messages to files on a background thread. Log first runs every hooked LogEvent, then
 * drops DEBUG outside debug mode and NOTICE when settings turn it off, and queues the rest.
 * LoggerThread drains the queue into InternalLog, which formats each line and writes it to the
 * main log file or, for PLATFORM messages, to a per-mode platform log, echoing to the console in
 * desktop mode. Init must run first, since it opens the files, purges old ones and starts the
 * thread. After Deinit the thread writes whatever is still queued and then closes both files.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Kraken.Core.GameLogic;
using Kraken.Core.Platform.Analytics;
using Describe = Kraken.Core.ErrorManagement.Describe;

namespace Kraken.Core.ErrorManagement
{
    public static class Logger
    {
        /// <summary>
        /// Marker counted by ValidatePlatformSpecificLogFile: each line that contains it counts as
        /// one game round in a platform log.
        /// </summary>
        public const string PLATFORM_START_GAME_ROUND_ID = "**** START GAME ROUND ****";

        public enum LogType
        {
            CRITICAL,
            ERROR,
            WARNING,
            NOTICE,
            DEBUG,
            PLATFORM
        }

        public delegate void LogEvent(LogType type, string message);
        /// <summary>
        /// Invoked on the caller's thread, before any filtering or queueing, so subscribers also
        /// see DEBUG and NOTICE messages that never reach a file.
        /// </summary>
        private static event LogEvent _LogEventHook;

        /// <summary>
        /// Indexed by the LogType value to give the one-letter prefix of each file line; for
        /// example, WARNING becomes W.
        /// </summary>
        private static readonly string[] _LogTypeShortStrings = {
                                                                    "C", "E", "W", "N", "D", "P", "v"
                                                                };

        /// <summary>
        /// In DESKTOP mode, the mode whose platform log rules apply. Zero turns platform logging
        /// off there.
        /// </summary>
        public static GameCore.GameMode DesktopPlatformLogMask = GameCore.GameMode.DESKTOP;   // Defaults to desktop file structrure
        /// <summary>
        /// Number of game rounds kept before older platform logs become deletion candidates. With
        /// the default of -1, every platform log is a candidate, so only PlatformMaxLogAge decides.
        /// </summary>
        public static int PlatformLogsGamePersistenceCount = -1;
        public static TimeSpan PlatformMaxLogAge = TimeSpan.FromDays(30);
        public static TimeSpan GameLogMaxAge = TimeSpan.FromDays(30);
        /// <summary>
        /// When true, the file name carries only the date, so runs on the same day append to one
        /// file. Otherwise the time is added and each run gets its own file.
        /// </summary>
        public static bool LimitLogPerDay = false;

        public static void HookLogEvent(LogEvent delegateFunction)
        {
            lock (_LockingObject)
                _LogEventHook += delegateFunction;
        }

        public static void UnHookLogEvent(LogEvent delegateFunction)
        {
            lock (_LockingObject)
                _LogEventHook -= delegateFunction;
        }

        private static readonly object _LockingObject = new object();

        private static readonly ConcurrentQueue<Tuple<LogType, string>> _PendingLogs =
            new ConcurrentQueue<Tuple<LogType, string>>();

        private static StreamWriter _LoggingFileStream;
        private static StreamWriter _PlatformLoggingFileStream;
        /// <summary>
        /// A flag, not an id. When true, InternalLog adds the managed thread id and name to each
        /// line; since InternalLog runs on the logger thread, these are that thread's values, not
        /// the caller's.
        /// </summary>
        private static bool _LoggingThreadID;

        private static string _CurrentLogfileName = null;
        private static string _PlatformSpecificLogFileName = null;

        /// <summary>
        /// Keeps LoggerThread looping. Deinit clears it, and the thread exits once the queue is
        /// also empty.
        /// </summary>
        private static bool _LoggingThreadRunning;

        public static void Init(string loggingDirectory)
        {
            try
            {
                lock (_LockingObject)
                {
                    // The directory is joined to "log" with no separator, so it must end with one
                    // for the file to land inside it; for example, "logs/" gives logs/log_
                    // followed by the date.
                    string foundationName = loggingDirectory + "log";
                    _CurrentLogfileName = LimitLogPerDay
                        ? $"{foundationName.Trim()}_{DateTime.Now:dd-MM-yyy}.txt"
                        : $"{foundationName.Trim()}_{DateTime.Now:dd-MM-yyy HH-mm-ss}.txt";

                    // In these modes the chosen log file name is written to where.txt in the
                    // working directory.
                    if (GameCore.CurrentGameMode == GameCore.GameMode.DESKTOP || GameCore.CurrentGameMode == GameCore.GameMode.VIDEOBET
                        || GameCore.CurrentGameMode == GameCore.GameMode.SGI || GameCore.CurrentGameMode == GameCore.GameMode.SGI_SIM)
                    {
                        using (StreamWriter fileHolder = File.CreateText("where.txt"))
                        {
                            fileHolder.WriteLine(_CurrentLogfileName);
                            fileHolder.Flush();
                        }
                    }

                    // Android and iOS get no file streams, so InternalLog writes nothing for them,
                    // although the thread still runs and drains the queue.
                    if (GameCore.CurrentGameMode != GameCore.GameMode.ANDROID && GameCore.CurrentGameMode != GameCore.GameMode.IOS)
                    {
                        // An existing file, which is the usual case with LimitLogPerDay, is opened
                        // for appending rather than replaced.
                        _LoggingFileStream = !File.Exists(_CurrentLogfileName)
                            ? File.CreateText(_CurrentLogfileName)
                            : new StreamWriter(_CurrentLogfileName, true);

                        _LoggingFileStream.AutoFlush = true;

                        // Clean off any log files that shouldn't be there
                        PurgeOldLogs(loggingDirectory.Trim(), loggingDirectory, GameCore.CurrentGameMode);

                        // A null name means this mode has no platform log, and the platform stream
                        // stays null.
                        _PlatformSpecificLogFileName = GeneratePlatformSpecificLogName(loggingDirectory.Trim(),
                                                                                       GameCore.CurrentGameMode);
                        if (!string.IsNullOrEmpty(_PlatformSpecificLogFileName))
                        {
                            ValidatePlatformSpecificLogFile(loggingDirectory.Trim(), GameCore.CurrentGameMode);

                            _PlatformLoggingFileStream = !File.Exists(_PlatformSpecificLogFileName)
                                ? File.CreateText(_PlatformSpecificLogFileName)
                                : new StreamWriter(_PlatformSpecificLogFileName, true);

                            _PlatformLoggingFileStream.AutoFlush = true;
                        }
                    }

                    _LoggingThreadRunning = true;
                    // Started while the lock is held, so the thread's first file write waits until
                    // Init has finished setting up both streams.
                    new Thread(LoggerThread).Start();
                }
            }
            catch (Exception e)
            {
                // If setup throws, the thread is never started, so queued logs are never written.
                // The failure is only reported to the console before the key read.
                Console.WriteLine("Logger has failed as a result of : " + e.Message);
                SystemTypes.IOInstance.ConsoleReadKey();
            }

        }

        /// <summary>
        /// Deletes main log files older than GameLogMaxAge, in DESKTOP and OGAPI modes only.
        /// startLogName is the untrimmed directory, so only files whose full path starts with it
        /// are considered.
        /// </summary>
        private static void PurgeOldLogs(string loggingDirectory, string startLogName, GameCore.GameMode gameMode)
        {
            if (gameMode == GameCore.GameMode.DESKTOP)
            {
                loggingDirectory = TrimDesktopPlatformLogDirectory(loggingDirectory);
            }

            switch (gameMode)
            {
                case GameCore.GameMode.DESKTOP:
                case GameCore.GameMode.OGAPI:
                        // Get all files
                        DirectoryInfo directory = new DirectoryInfo(loggingDirectory);

                        // Remove any that don't have the log prefix
                        FileInfo[] materials = directory.GetFiles("*.txt")
                                                             .OrderBy(p => p.CreationTimeUtc)
                                                             .Where(s => s.FullName.StartsWith(startLogName))
                                                             .ToArray();


                        // Delete anything that is older than our max age
                        DeleteFilesOlderThan(materials, GameLogMaxAge);
                    break;

                case GameCore.GameMode.VIDEOBET:
                case GameCore.GameMode.ANDROID:
                case GameCore.GameMode.IOS:
                case GameCore.GameMode.SGI:
                case GameCore.GameMode.SGI_SIM:
                default:
                    break;
            }
        }

        /// <summary>
        /// Turns backslashes into slashes and cuts the path at its last slash. For example,
        /// C:\Game\Logs\ becomes C:/Game/Logs and data/logs becomes data. A slash at index 0 is
        /// never removed.
        /// </summary>
        private static string TrimDesktopPlatformLogDirectory(string loggingDirectory)
        {
            string directory = loggingDirectory.Replace('\\', '/');

            for (int i = directory.Length - 1; i > 0; i--)
            {
                if (!directory[i].Equals('/'))
                    continue;
                directory = directory.Remove(i);
                break;
            }
            return directory;
        }

        /// <summary>
        /// OGAPI gets one platform file per calendar day, named from the yyyyMMdd date. DESKTOP
        /// trims the directory and defers to DesktopPlatformLogMask. Every other mode returns null.
        /// </summary>
        private static string GeneratePlatformSpecificLogName(string loggingDirectory, GameCore.GameMode gameMode)
        {
            switch (gameMode)
            {
                case GameCore.GameMode.DESKTOP:
                    loggingDirectory = TrimDesktopPlatformLogDirectory(loggingDirectory);
                    return DesktopPlatformLogMask != 0 ? GeneratePlatformSpecificLogName(loggingDirectory, DesktopPlatformLogMask) : null;

                case GameCore.GameMode.OGAPI:
                    return $"{loggingDirectory}/itboxlog{DateTime.Now:yyyyMMdd}BetEvent.log";

                case GameCore.GameMode.VIDEOBET:
                case GameCore.GameMode.ANDROID:
                case GameCore.GameMode.IOS:
                case GameCore.GameMode.SGI:
                case GameCore.GameMode.SGI_SIM:
                default:
                    return null;
            }
        }

        /// <summary>
        /// This will set the amount of platform logs that is allows to exist at any one time
        /// </summary>
        private static void ValidatePlatformSpecificLogFile(string loggingDirectory, GameCore.GameMode gameMode)
        {
            switch (gameMode)
            {
                case GameCore.GameMode.DESKTOP:
                    if (DesktopPlatformLogMask != 0)
                        ValidatePlatformSpecificLogFile(TrimDesktopPlatformLogDirectory(loggingDirectory), DesktopPlatformLogMask);
                    break;

                case GameCore.GameMode.OGAPI:
                    const string extention = ".log";

                    DirectoryInfo directory = new DirectoryInfo(loggingDirectory);

                    FileInfo[] files = directory.GetFiles($"*{extention}")
                                                           .OrderBy(p => p.CreationTimeUtc)
                                                           .ToArray()
                                                           .Where(s => s.Name.StartsWith("itboxlog"))
                                                           .ToArray();

                    // Walks itboxlog .log files oldest first, counting round markers. Once the
                    // count reaches PlatformLogsGamePersistenceCount, every remaining file is
                    // listed. For example, with a limit of 2 and files holding 1, 2 and 4 markers,
                    // the first two are read (count 3) and the third is listed.
                    int count = 0;
                    var filesToDelete = new System.Collections.Generic.List<FileInfo>();
                    foreach (var file in files)
                    {
                        if (count >= PlatformLogsGamePersistenceCount)
                        {
                            filesToDelete.Add(file);
                        }
                        else
                        {
                            // Each kept file is read whole into memory to count its markers.
                            var text = File.ReadAllLines(file.FullName);
                            foreach (var line in text)
                            {
                                if (line.Contains(PLATFORM_START_GAME_ROUND_ID))
                                {
                                    count++;
                                }
                            }
                        }
                    }

                    // Listed files are deleted only if they are also older than PlatformMaxLogAge.
                    DeleteFilesOlderThan(filesToDelete, PlatformMaxLogAge);

                    break;

                case GameCore.GameMode.VIDEOBET:
                case GameCore.GameMode.ANDROID:
                case GameCore.GameMode.IOS:
                case GameCore.GameMode.SGI:
                case GameCore.GameMode.SGI_SIM:
                default:

                    break;
            }

        }

        /// <summary>
        /// Deletes each file created more than maxAge ago; a file exactly maxAge old is kept.
        /// </summary>
        private static void DeleteFilesOlderThan(System.Collections.Generic.IEnumerable<FileInfo> files, TimeSpan maxAge)
        {
            foreach (FileInfo file in files)
            {
                if (!(DateTime.UtcNow - file.CreationTimeUtc <= maxAge))
                {
                    File.Delete(file.FullName);
                }
            }
        }

        public static string GetCurrentLogFileName()
        {
            return _CurrentLogfileName;
        }

        public static void SetThreadInfoLogging(bool state)
        {
            _LoggingThreadID = state;
        }

        #region Logging

        /// <summary>
        /// The LogDebug overloads check GameCore.Debug before calling Log, so outside debug mode
        /// hooks never see this text. A direct Log(DEBUG, ...) call still reaches them.
        /// </summary>
        public static void LogDebug(Exception e)
        {
            if (GameCore.Debug)
            {
                Log(LogType.DEBUG, e);
            }
        }

        public static void LogDebug(string text)
        {
            if (GameCore.Debug)
            {
                Log(LogType.DEBUG, text);
            }
        }

        public static void LogDebug(params string[] text)
        {
            if (GameCore.Debug)
            {
                Log(LogType.DEBUG, text);
            }
        }

        public static void Log(LogType logType, Exception e)
        {
            Log(logType, Describe.DescribeException(e));
        }

        public static void Log(string text)
        {
            Log(LogType.NOTICE, text);
        }

        public static void Log(LogType logType, string text)
        {

            _LogEventHook?.Invoke(logType, text);

            // The hooks have already fired, so these filters only keep the message out of the
            // queue and the files.
            if ((logType == LogType.DEBUG) && !GameCore.Debug)
                return;

            if (logType == LogType.NOTICE && !Settings.ErrorManagement.LogNotice)
                return;

            // We want to queue the logging so we dont get delayed since we have so many logs

            _PendingLogs.Enqueue(new Tuple<LogType, string>(logType, text));
        }

        /// <summary>
        /// Runs on the logger thread. The line is the type letter, a comma, the optional thread id
        /// and name, the timestamp, a comma and the text, for example E,timestamp,message.
        /// </summary>
        private static void InternalLog(LogType logType, string text)
        {
            StringBuilder logText = new StringBuilder();

            logText.Clear();
            logText.Append(_LogTypeShortStrings[(int)logType]);

            logText.Append(",");
            if (_LoggingThreadID)
            {
                logText.AppendFormat("{0},{1}\t", Thread.CurrentThread.ManagedThreadId, Thread.CurrentThread.Name);
            }

            logText.Append(DateTime.Now.ToString("dd-MM-yyy HH-mm-ss.fff"));

            logText.Append(",");

            logText.Append(text);

            // ERROR text also goes to AnalyticsManager, before the lock is taken.
            if (logType == LogType.ERROR)
            {
                AnalyticsManager.LogError(text);
            }

            lock (_LockingObject)
            {
                switch (logType)
                {
                    // PLATFORM text goes only to the platform log and never to the main file.
                    // PlatformLog receives the raw text, not the formatted line.
                    case LogType.PLATFORM:
                        if (_PlatformLoggingFileStream != null)
                        {
                            // In desktop mode the mask selects the platform log format.
                            var logToUse = GameCore.CurrentGameMode == GameCore.GameMode.DESKTOP
                                               ? DesktopPlatformLogMask
                                               : GameCore.CurrentGameMode;
                            PlatformLog(text, logToUse);
                        }
                        break;

                    default:
                        if (_LoggingFileStream != null)
                        {
                            _LoggingFileStream.WriteLine(logText.ToString());
                            _LoggingFileStream.Flush();
                        }
                        break;
                }

                // Only desktop mode echoes to the console, and it echoes every type, PLATFORM
                // included.
                switch (GameCore.CurrentGameMode)
                {
                    case GameCore.GameMode.VIDEOBET:
                    case GameCore.GameMode.ANDROID:
                    case GameCore.GameMode.IOS:
                    case GameCore.GameMode.SGI:
                    case GameCore.GameMode.SGI_SIM:
                    case GameCore.GameMode.OGAPI:
                        break;

                    case GameCore.GameMode.DESKTOP:
                        Console.WriteLine(logText.ToString());
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Appends each part followed by a newline and logs the result as one message, so ("a","b")
        /// becomes a, newline, b, newline. The lock is held while the hooks run.
        /// </summary>
        public static void Log(LogType logType, params string[] text)
        {
            lock (_LockingObject)
            {
                var t = new StringBuilder();

                foreach (var t1 in text)
                {
                    t.AppendLine(t1);
                }

                Log(logType, t.ToString());
            }

        }

        /// <summary>
        /// OGAPI lines get a date and time prefix, and the DESKTOP case redispatches to the mask's
        /// mode.
        /// </summary>
        private static void PlatformLog(string log, GameCore.GameMode gameMode)
        {
            string myBet;

            switch (gameMode)
            {
                case GameCore.GameMode.DESKTOP:
                    if (DesktopPlatformLogMask != 0)
                        PlatformLog(log, DesktopPlatformLogMask);
                    break;

                case GameCore.GameMode.OGAPI:
                    myBet = $"{DateTime.Now:dd/MM/yyyy} [{DateTime.Now:hh:mm:ss:ms}]: {log}";

                    _PlatformLoggingFileStream.WriteLine(myBet);
                    _PlatformLoggingFileStream.Flush();
                    break;

                case GameCore.GameMode.VIDEOBET:
                case GameCore.GameMode.ANDROID:
                case GameCore.GameMode.IOS:
                case GameCore.GameMode.SGI:
                case GameCore.GameMode.SGI_SIM:
                default:

                    break;
            }
        }

        #endregion

        private static void LoggerThread()
        {
            try
            {
                do
                {
                    // Drains everything queued before sleeping, so the 2 ms pause happens only
                    // when the queue is empty.
                    while (_PendingLogs.Count != 0)
                    {
                        Tuple<LogType, string> log;
                        _PendingLogs.TryDequeue(out log);
                        // TryDequeue leaves log null if it finds nothing, and null entries are
                        // skipped.
                        if (log != null)
                            InternalLog(log.Item1, log.Item2);
                    }
                    Thread.Sleep(2);                // We have no logs to write so sleep
                } while (_LoggingThreadRunning || _PendingLogs.Count > 0);

                // Reached only after Deinit and a drained queue. It closes both streams and nulls
                // the names, so GetCurrentLogFileName then returns null.
                lock (_LockingObject)
                {
                    _LoggingFileStream?.Flush();
                    _LoggingFileStream?.Dispose();

                    _LoggingFileStream = null;
                    _CurrentLogfileName = null;

                    _PlatformLoggingFileStream?.Flush();
                    _PlatformLoggingFileStream?.Dispose();

                    _PlatformLoggingFileStream = null;
                    _PlatformSpecificLogFileName = null;
                }
            }
            catch (Exception e)
            {
                // We only care if this occurs in debug builds, it implies there is something wrong with the filesaving but doesnt need to me nagged about in full fat clients
                if (!GameCore.Debug)
                    return;

                // Any exception ends the thread, so nothing queued afterwards is written. The
                // exception text goes to LoggerError.txt in the working directory.
                using (StreamWriter errorLog = File.CreateText("LoggerError.txt"))
                {
                    errorLog.Write(e);
                }
            }
        }

        /// <summary>
        /// Does not wait for the thread: queued logs are still written afterwards. Clearing the
        /// hook list also drops ConsoleService's subscription.
        /// </summary>
        public static void Deinit()
        {
            _LoggingThreadRunning = false;
            _LogEventHook = null;
        }
    }

}
