/*
 * Resettable heist progress bar: its float Progress is changed over a given TimeSpan, and it has a
 * text label.
 */
using Core.Interfaces.Core;
using System;

namespace Core.Interfaces.Heist.UI.ProgressBar
{
    public interface IHFUIProgressBar : IHFUIComponent, IResettable
    {
        float Progress { get; }

        void SetProgress(float progress, TimeSpan updateTime);
        void SetText(string label);
    }
}
