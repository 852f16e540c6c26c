/*
 * Contracts for an accelerate button that can be switched active, and for the listener that
 * receives each press.
 */
using Core.Interfaces.Core;
using Kraken.Core;
using Kraken.Core.GameLogic;
using Kraken.Core.Interfaces;

namespace HF12.Stage4.Interfaces
{
    public interface IAccelerateButton : INameable, IDisposable, IVisible, INotifier<IAccelerateButtonListener>
    {
        void SetActive(bool active);
    }

    public interface IAccelerateButtonListener
    {
        void OnAcceleratePressed(IAccelerateButton button);
    }
}
