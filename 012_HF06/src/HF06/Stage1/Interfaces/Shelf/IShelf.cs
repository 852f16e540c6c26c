using Core.Interfaces.Core;
using HF06.Stage1.Interfaces.Bottle;
using Kraken.Core.Interfaces;
using OpenTK;

namespace HF06.Stage1.Interfaces.Shelf
{
    /// <summary>
    /// Eine Flaschenauslage mit unterschiedlichen Flaschen.
    /// </summary>
    public interface IShelf : INotifier<IShelfListener>, IInputListener, INameable, IDisposable, IResettable
    {
        /// <summary>
        /// Die Flaschen
        /// </summary>
        IBottle[] Bottles { get; }

        /// <summary>
        /// Generiert die verlangten Flaschen und ein bzw. zwei Ablenkungsflaschen.
        /// </summary>
        void CreateBottles(int[] requiresBottleIDs, int[] forbiddenBottleIDs, int requiredForwardBottles);
    }

    /// <summary>
    /// Interface for an IShelfListener
    /// </summary>
    public interface IShelfListener
    {
        /// <summary>
        /// Flaschen wurden ausgewählt.
        /// </summary>
        /// <param name="bottles">Die Flaschen</param>
        /// <param name="mousePosition">the mouse position.</param>
        /// <param name="mouseId">the mouse id.</param>
        /// <returns>the bottle, which has been selected via mouseClick.</returns>
        IBottle BottlesSelected(IBottle[] bottles, Vector2 mousePosition, int mouseId);
    }
}
