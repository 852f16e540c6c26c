using System;
using System.Collections.Generic;
using Core.Interfaces.Core;
using Core.Interfaces.UI.Popups.Animations;
using Core.Interfaces.UI.Popups.Listeners;
using Kraken.Core.GameLogic;
using Kraken.Core.Interfaces;

namespace Core.Interfaces.UI.Popups.Animations
{
    /// <summary>
    /// Interface that describes an animation for a popup.
    /// Unlike an animator class this class is created per animation per popup.
    /// This allows multiple popups to have reusable but similar or different animations at the same time.
    /// i.e. an animator could be reused for multiple coin popups with a different start position for each.
    /// </summary>
    public interface IPopupAnimation : INotifier<IPopupAnimationListener>, INameable, Kraken.Core.Interfaces.IDisposable, IVisible
    {
        bool Complete { get; }
        /// <summary>
        /// A TimeSpan, so this is a duration or offset, not a time of day.
        /// </summary>
        TimeSpan StartTime { get; }

        void Start     ();
        void Stop      ();
        void Reset     ();
        /// <summary>
        /// Keyed by name, so each per-popup instance can bind to that popup's own scene objects.
        /// </summary>
        void SetObjects(Dictionary<string, GameObject> sceneObjects);

    }
}
