/*
 * Animation that plays on a given segment sprite, has a settable scale and can be stopped;
 * completion listeners are notified.
 */
using Core.Interfaces.Core;
using Core.Interfaces.Core.Listeners;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Interfaces;

namespace Core.Interfaces.UI.CreditWheel.Components
{
    public interface ISegmentAnimation : INameable, IDisposable, INotifier<ICompletionListener>
    {
        void StartAnimation(Sprite segment);
        void SetScale(float scale);
        void StopAnimation();
    }
}
