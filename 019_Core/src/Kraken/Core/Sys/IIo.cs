/*
 * File access contract covering existence checks, streams, whole-file bytes and text, and a
 * console key read. It also reads and writes user storage at a given position, with an optional
 * lock.
 */
using System.IO;

namespace Kraken.Core.Sys
{
    public interface IIo
    {
        bool Exists(string filename);

        Stream Open(string filename);

        byte[] ReadAllBytes(string filename);

        char ConsoleReadKey();

        void SaveToUserStorage(string fileIdetifier, byte[] data,int filePosition, bool requiresLock = false);

        void CleanUserStorageByFilename(string fileStart);

        byte[] ReadFromUserStorage(string fileIdetifier, int filePosition, int dataLength, bool requiresLock = false);

        string ReadAllText(string filename);
        
        void Dispose();
    }
}
