using System.Collections.Generic;

namespace HeistReaders.Heists
{
    /// <summary>
    /// The bottles of one HF06 (pub) play, made by <see cref="Hf06PubParser.GenerateBottleList"/>.
    /// </summary>
    public class HF06BottleData
    {
        public HF06BottleData(int bottlesToFind, IReadOnlyList<int> order, IReadOnlyList<IReadOnlyList<int>> shelves, IReadOnlyList<int> coveringShelves)
        {
            BottlesToFind = bottlesToFind;
            Order = order;
            Shelves = shelves;
            CoveringShelves = coveringShelves;
        }

        /// <summary>
        /// Gets how many bottles Bonzo asks for.
        /// </summary>
        public int BottlesToFind { get; }

        /// <summary>
        /// Gets the bottle IDs in the order Bonzo asks for them.
        /// </summary>
        public IReadOnlyList<int> Order { get; }

        /// <summary>
        /// Gets the asked-for bottle IDs each shelf holds (all bottles of one ID stand on one shelf).
        /// </summary>
        public IReadOnlyList<IReadOnlyList<int>> Shelves { get; }

        /// <summary>
        /// Gets how many of each shelf's asked-for bottles stand behind others rather than in front.
        /// </summary>
        public IReadOnlyList<int> CoveringShelves { get; }
    }
}
