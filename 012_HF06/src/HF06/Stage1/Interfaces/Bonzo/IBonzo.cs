/*
 * Declares a named, disposable bottle requester that can show or hide a bottle by ID and notifies
 * IBonzoListener subscribers of required bottle IDs.
 */
using HF06.Stage1.Interfaces.Shelf;
using Kraken.Core.Interfaces;

namespace HF06.Stage1.Interfaces.Bonzo
{

    /// <summary>
    /// A Bonzo that requests bottles.
    /// </summary>
        public interface IBonzo : INameable, IDisposable, Core.Interfaces.Core.INotifier<IBonzoListener>
        {
            
            void ShowBottle(int modelBottleID);
           
            void HideBottle();
        }

        public interface IBonzoListener
        {

            /// <summary>
            /// Carries only the requested bottle's ID.
            /// </summary>
            void BottleRequired(int bottleID);
        }
    
}
