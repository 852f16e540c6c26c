/*
 * Opens a Uri in an external browser.
 */
using System;

namespace Core.Interfaces.Platform.Services
{
    public interface IWebService
    {
        void OpenUrlInExternalBrowser(Uri address);
    }
}
