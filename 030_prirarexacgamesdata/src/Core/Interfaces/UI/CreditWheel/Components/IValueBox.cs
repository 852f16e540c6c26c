/*
 * Scalable, scene-scaled, disposable box whose text is set as a string.
 */
using Core.Interfaces.Core;
using Core.Interfaces.UI.Layout;
using Kraken.Core.Interfaces;

namespace Core.Interfaces.UI.CreditWheel.Components
{
    public interface IValueBox : ISceneScalable, IScalable, IDisposable, IScaleOrigin
    {
        void SetValueText(string text);
    }
}
