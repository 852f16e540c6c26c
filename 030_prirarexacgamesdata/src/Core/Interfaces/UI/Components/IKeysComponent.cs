/*
 * Keys display exposing VisualKeys. One SetKeys overload counts over a duration and the other
 * takes none, and CancelCountup stops a countup.
 */
using Core.Interfaces.Core.Input;
using Kraken.Core.Interfaces;
using System;

namespace Core.Interfaces.UI.Components
{
    public interface IKeysComponent : IUIComponent
    {
        long VisualKeys { get; }
        void SetKeys(long newKeys, TimeSpan duration, bool playAudio = false);
        void SetKeys(long newKeys, bool playerAudio = false);

        void CancelCountup();
    }
}
