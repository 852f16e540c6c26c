/*
 * Toggle that is given a guid string and an IVersionHandler, and notifies toggle listeners like
 * any IToggle.
 */
using Core.Interfaces.Core;
using Core.Interfaces.Core.Data;
using Core.Interfaces.UI.Components;
using Core.Interfaces.UI.Listeners;

namespace Core.Interfaces.UI
{
    public interface IVersionText : IToggle, INotifier<IToggleListener>
    {
        void SetGuid(string guid);
        void SetVersionHandler(IVersionHandler versionHandler);
    }
}
