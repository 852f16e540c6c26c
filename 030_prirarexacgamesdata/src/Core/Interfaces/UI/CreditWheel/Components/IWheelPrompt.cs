/*
 * Visible, scene-scaled prompt that is shown and hidden with ShowPrompt and HidePrompt.
 */
using Core.Interfaces.UI.Layout;
using Kraken.Core.Interfaces;

namespace Core.Interfaces.UI.CreditWheel.Components
{
    public interface IWheelPrompt : IVisible, IDisposable, INameable, ISceneScalable
    {
        void ShowPrompt();
        void HidePrompt();
    }
}
