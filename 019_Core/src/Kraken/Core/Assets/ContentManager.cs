#region

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Kraken.Core.ErrorManagement;
using Kraken.Core.GameLogic;

#endregion

namespace Kraken.Core.Assets
{
    ///<summary>
    ///     This class is used to fetch all needed assets from disk for the SRG to use.
    ///     It can have more directories such as for mods added (this class is also externally usable).
    ///     Example Usage: ContentManager.AddContentDirectory("Mods/FishGame");
    ///     Default Content Direcotries: {"", "Content"}.
    /// </summary>
    public static class ContentManager
    {
        #region Instance Variables

        /// <summary>
        /// Search order is list order. An empty entry means the file name is used as given, so
        /// "a.png" is tried as "a.png" before "Content/a.png".
        /// </summary>
        private static readonly List<string> _ContentDirectories = new List<string>()
                                                                   {
                                                                       "",
                                                                       "Content"
                                                                   };

        #endregion

        #region Methods

        #region AddContentDirectory

        ///<summary>
        ///     Used to add a content directory.
        ///</summary>
        ///<param name="directory">the directory to add.</param>
        public static void AddContentDirectory( string directory )
        {
            // Appended, so a new directory is searched after all existing ones; duplicates are not
            // rejected.
            lock ( _ContentDirectories )
                _ContentDirectories.Add( directory );
        }

        #endregion

        #region RemoveContentDirectory

        ///<summary>
        ///     Used to remove a content directory if its there.
        ///</summary>
        ///<param name="directory">the directory to remove.</param>
        public static void RemoveContentDirectory( string directory )
        {
            // List.Remove drops only the first matching entry, so a directory added twice is still
            // searched.
            lock ( _ContentDirectories )
                _ContentDirectories.Remove( directory );
        }

        #endregion

        public static Stream GetFileStream(string fileName)
        {
            // The query is lazy: directories are probed in order and none after the first non-null
            // stream is opened. Returns null when no directory yields a stream.
            return _ContentDirectories
                .Where(directory => SystemTypes.IOInstance.Exists(string.IsNullOrEmpty(directory)
                    ? fileName
                    : directory + "/" + fileName))
                .Select(
                    directory =>
                        SystemTypes.IOInstance.Open(string.IsNullOrEmpty(directory)
                            ? fileName
                            : directory + "/" + fileName)).FirstOrDefault(stream => stream != null);
        }

        #region GetAllData

        ///<summary>
        ///     Gets all the data for a given file.
        ///     Also checks in all content directories specified.
        ///</summary>
        ///<param name="fileName">The file to get.</param>
        ///<returns>Null if none where found.</returns>
        public static byte[] GetAllData(string fileName)
        {
            if (GameCore.Debug)
                Logger.LogDebug("Loading All Data For " + fileName);
            // Debug mode swaps in the timed variant, which does the same search.
            if (GameCore.Debug)
                return GetAllDataDebug(fileName);
            // Stops at the first directory whose read returns non-null data; later copies of the
            // file are never read.
            return _ContentDirectories
                .Where(directory => SystemTypes.IOInstance.Exists(string.IsNullOrEmpty(directory)
                    ? fileName
                    : directory + "/" + fileName))
                .Select(
                    directory =>
                        SystemTypes.IOInstance.ReadAllBytes(string.IsNullOrEmpty(directory)
                            ? fileName
                            : directory + "/" + fileName)).FirstOrDefault(data => data != null);
        }

        #endregion

        #region GetAllDataDebug

        ///<summary>
        ///     Gets all the data for a given file with debug info.
        ///     Much slower than <see cref="GetAllData" />.
        ///     Also checks in all content directories specified.
        ///</summary>
        ///<param name="fileName">The file to get.</param>
        ///<returns>Null if none where found.</returns>
        public static byte[] GetAllDataDebug(string fileName)
        {
            // Timing covers every existence check and read tried, not just the successful one.
            var sw = Stopwatch.StartNew();
            foreach (var file in _ContentDirectories
                .Where(directory => SystemTypes.IOInstance.Exists(string.IsNullOrEmpty(directory)
                    ? fileName
                    : directory + "/" + fileName))
                .Select(
                    directory =>
                        SystemTypes.IOInstance.ReadAllBytes(string.IsNullOrEmpty(directory)
                            ? fileName
                            : directory + "/" + fileName)).Where(data => data != null))
            {
                Logger.LogDebug(String.Format("Loaded {0} in {1}", fileName, sw.Elapsed.TotalMilliseconds));
                return file;
            }
            // Reached only when no directory produced data.
            Logger.LogDebug(String.Format("Failed Loading {0} in {1}", fileName, sw.Elapsed.TotalMilliseconds));
            return null;
        }

        #endregion

        #endregion
    }
}
