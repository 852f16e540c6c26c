/*
 * Award visual observer, told when the initial transfer is done, with the animation time left, and
 * when the animation is done; each call names the visual.
 */
using Core.Interfaces.Store.Objects;
using System;

namespace Core.Interfaces.Store.Listeners
{
    public interface IAwardVisualListener
    {
        void OnInitialTransferComplete(IAwardVisual visual, TimeSpan timeTilAnimationComplete);
        void OnAnimationComplete(IAwardVisual visual);
    }
}
