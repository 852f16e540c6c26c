/*
 * Extends a progress bar with animating to a percentage over a duration, lists of scalables for
 * transitioning in and out, and a transition-out hook.
 */
using System;
using System.Collections.Generic;
using Core.Interfaces.UI.Components;
using Kraken.Core.Interfaces;

namespace WorldMap.Interfaces.Popup
{
    public interface IWorldProgressBar : IProgressBar 
    {
        void AnimateProgress(float progressPercentage, TimeSpan duration);

        List<IScalable> GetTransitionInObjects();

        List<IScalable> GetTransitionOutObjects();

        void OnTransitionOut();
    }
}
