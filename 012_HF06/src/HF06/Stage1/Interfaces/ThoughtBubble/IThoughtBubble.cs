using System;
using Kraken.Core.Interfaces;

namespace HF06.Stage1.Interfaces.ThoughtBubble
{
    /// <summary>
    /// Provides a Thought bubble with a picture of the required bottleID in it.
    /// </summary>
    public interface IThoughtBubble : IVisible, Kraken.Core.Interfaces.IDisposable
    {

        /// <summary>
        /// Shows a bottle with the id "bottleID"
        /// </summary>
        /// <param name="bottleID"></param>
        /// <param name="bottleShown">When the bottle is shown, the action given is invoked. Provides the id of the just shown bottle.</param>
        void ShowBottle(int bottleID, Action<int> bottleShown);

        /// <summary>
        /// Stoppt eine bereits laufende Aktion
        /// </summary>
        void StopBottle(); 
    }
}
