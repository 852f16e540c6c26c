/*
 * Contract for a visible, nameable shutter that opens on request and tells its listeners when it
 * has completed.
 */
namespace HF11.Stage1.Interfaces
{
    using Core.Interfaces.Core;
    using Kraken.Core.Interfaces;

    public interface IF1Shutter : IVisible, IDisposable, INameable, INotifier<IF1ShutterListener>
    {
        void Open();
    }

    public interface IF1ShutterListener
    {
        void OnCompleted(IF1Shutter shutter);
    }
}
