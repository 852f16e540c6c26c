/*
 * Server-hosted content: a four-value AssetVersion enum, and a service that initialises with a
 * callback. Content is named by a filename plus a reference name, and can be downloaded as an
 * IDownload, checked as downloaded, loaded or preloaded.
 */
using System;

namespace Core.Interfaces.Server.Content
{
    public enum AssetVersion
    {
        PRODUCTION,
        INTERNAL_TEST,
        EXTERNAL_TEST,
        DEVELOPMENT
    }

    public interface IServerContent
    {
        void Initialise(Action initaliseComplete);

        IDownload Download(string filename, string referenceName);

        bool IsDownloaded(string filename,string referenceName);

        void LoadContent(string filename, string referenceName);

        void PreloadContent(string filename, string referenceName);
    }
}
