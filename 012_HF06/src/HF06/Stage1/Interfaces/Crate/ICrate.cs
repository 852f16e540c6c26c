using Core.Interfaces.Core;
using HF06.Stage1.Interfaces.Bottle;
using Kraken.Core;

namespace HF06.Stage1.Interfaces.Crate
{
    /// <summary>
    /// Interface for a crate that gathers all the bottles
    /// </summary>
    public interface ICrate : INotifier<ICrateListener>, IResettable
    {

        /// <summary>
        /// The hit area of the crate.
        /// </summary>
        Rect HitBox { get; }

        /// <summary>
        /// Maximum number of bottles.
        /// </summary>
        int MaxBottles { get; set; }

        /// <summary>
        /// Shows the tutorial text 
        /// </summary>
        void ShowText();

        /// <summary>
        /// Gives the bottle to the crate.
        /// </summary>
        /// <param name="bottle"></param>
        void GiveBottle(IBottle bottle);

        /// <summary>
        /// Shows a highlight around the crate.
        /// </summary>
        /// <param name="active"></param>
        void Highlight(bool active);
    }

    /// <summary>
    /// Interface for an ICrateListener
    /// </summary>
    public interface ICrateListener
    {
        /// <summary>
        /// A bottle was collected.
        /// </summary>
        /// <param name="bottle"></param>
        /// <param name="totalBottleCount"></param>
        void BottleCollected(IBottle bottle, int totalBottleCount);
    }
}
