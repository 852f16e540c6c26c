/*
 * Credit display that counts up over a duration, either by an increment or to a new total, and can
 * play audio.
 */
using System;
using Core.Interfaces.Core;
using Core.Interfaces.UI.Listeners;

namespace Core.Interfaces.UI.Components
{
    public interface ICreditComponent : IUIComponent, INotifier<ICreditCountupListener>
    {
        long Credit { get; }
        void AddCredit(long increment, TimeSpan duration, bool playAudio = false);
        void SetCredit(long newCredit, TimeSpan duration, bool playAudio = false);

        /// <summary>
        /// Ends a running countup early; countup listeners are told when a countup completes.
        /// </summary>
        void SkipCountup();
    }
}
