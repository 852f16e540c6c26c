using System;
using System.Collections.Generic;
using Core.Interfaces.Core;
using Core.Interfaces.UI.Popups.Listeners;
using Kraken.Core.GameLogic;
using Kraken.Core.Interfaces;

namespace Core.Interfaces.UI.Popups.Animators
{
    /// <summary>
    /// Interface that describes an animator for a popup.
    /// An animator is created once per type of animation
    /// This allows the animator to be reused for multiple popups of the same type
    /// An animator is then responsible for creating IPopupAnimation instances for each popup it animates
    /// </summary>
   public interface IPopupAnimator : INotifier<IPopupAnimatorListener>, INameable, Kraken.Core.Interfaces.IDisposable
    {
        void Initialise(Dictionary<string, GameObject> sceneObjects);
        void Start(); 
        void Stop();

    }
}
