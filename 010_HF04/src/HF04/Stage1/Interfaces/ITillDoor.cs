using Core.Interfaces.Core;
using Core.Interfaces.Core.Input;
using Core.Interfaces.Interaction;
using Kraken.Core.Interfaces;

namespace HF04.Stage1.Interfaces
{
    /// <summary>
    /// Interface for the till door puzzle
    /// </summary>
    public interface ITillDoor : IHitbox, IResettable, IStagable, INameable, Kraken.Core.Interfaces.IDisposable, IEnable, INotifier<ITillDoorListener>
    {
        /// <summary>
        /// Skips the rest of the puzzle
        /// </summary>
        void Skip();
    }
    
    /// <summary>
    /// Receives ITillDoor notifications through INotifier&lt;ITillDoorListener&gt;. ITill
    /// implements this, so a till can listen to its own door's hits and break.
    /// </summary>
    public interface ITillDoorListener
    {
        /// <summary>
        /// Called upon being hit
        /// </summary>
        void Hit();

        /// <summary>
        /// Called upon smashing
        /// </summary>
        void Break();
    }
}
