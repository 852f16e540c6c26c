using System;
using System.Collections.Generic;
using System.Linq;

namespace HeistReaders.Heists
{
    /// <summary>
    /// Reads the server string of HF06, the pub: bottles Bonzo asks for, picked from the shelves.
    /// </summary>
    /// <remarks>
    /// Format (see <see cref="HeistXml"/>): <c>Time</c> (seconds), <c>Steps</c> (bottles to find),
    /// <c>Bottles</c> (bottle kinds the shelves show, IDs 0 to Bottles-1), <c>ShelfCount</c>,
    /// <c>ShelfPositions</c> (bottle places per shelf), <c>CoveringBottles</c> (asked-for bottles placed behind
    /// others) and <c>TwoStarThreshold</c>. Example:
    /// <code>&lt;Heist&gt;&lt;Time&gt;30&lt;/Time&gt;&lt;Steps&gt;10&lt;/Steps&gt;&lt;Bottles&gt;18&lt;/Bottles&gt;&lt;ShelfCount&gt;3&lt;/ShelfCount&gt;&lt;ShelfPositions&gt;8&lt;/ShelfPositions&gt;&lt;CoveringBottles&gt;3&lt;/CoveringBottles&gt;&lt;TwoStarThreshold&gt;0.6&lt;/TwoStarThreshold&gt;&lt;/Heist&gt;</code>
    /// The max win is split evenly over the bottles found.
    /// </remarks>
    public class Hf06PubParser
    {
        private HeistXml _Xml;

        /// <summary>
        /// Gets the heist time in seconds.
        /// </summary>
        public double Time { get; private set; }

        /// <summary>
        /// Gets how many bottles Bonzo asks for.
        /// </summary>
        public int Steps { get; private set; }

        /// <summary>
        /// Gets how many bottle kinds there are.
        /// </summary>
        public int Bottles { get; private set; }

        /// <summary>
        /// Gets the number of shelves.
        /// </summary>
        public int ShelfCount { get; private set; }

        /// <summary>
        /// Gets the bottle places on each shelf.
        /// </summary>
        public int ShelfPositions { get; private set; }

        /// <summary>
        /// Gets how many asked-for bottles stand behind others.
        /// </summary>
        public int CoveringBottles { get; private set; }

        public void Read(string serverString, long maxWin)
        {
            _Xml = new HeistXml(serverString, maxWin, nameof(Hf06PubParser));

            Time = _Xml.Double("Time");
            Steps = _Xml.Count("Steps", 1);
            Bottles = _Xml.Count("Bottles", 1);
            ShelfCount = _Xml.Count("ShelfCount", 1);
            ShelfPositions = _Xml.Count("ShelfPositions", 1);
            CoveringBottles = _Xml.Count("CoveringBottles", 0);
        }

        /// <summary>
        /// Picks the bottles Bonzo asks for and puts them on the shelves.
        /// </summary>
        /// <remarks>
        /// The order uses each bottle kind once before any kind comes again. All bottles of one kind stand on one
        /// shelf, on the shelf with the most free places; the covered bottles are spread over the shelves.
        /// </remarks>
        /// <param name="steps">Bottles to find.</param>
        /// <param name="bottles">Bottle kinds (IDs 0 to bottles-1).</param>
        /// <param name="shelfCount">Number of shelves.</param>
        /// <param name="shelfPositions">Bottle places per shelf.</param>
        /// <param name="coveringBottles">Asked-for bottles to stand behind others.</param>
        public static HF06BottleData GenerateBottleList(int steps, int bottles, int shelfCount, int shelfPositions, int coveringBottles)
        {
            if (steps < 1 || bottles < 1 || shelfCount < 1 || shelfPositions < 1)
                throw new ArgumentOutOfRangeException(nameof(steps), $"Steps {steps}, Bottles {bottles}, ShelfCount {shelfCount} and ShelfPositions {shelfPositions} must all be at least 1.");
            if (coveringBottles < 0 || coveringBottles > steps)
                throw new ArgumentOutOfRangeException(nameof(coveringBottles), $"CoveringBottles {coveringBottles} must be from 0 to Steps {steps}.");

            var random = new Random();

            int[] kinds = Enumerable.Range(0, bottles).OrderBy(k => random.Next()).ToArray();
            int[] order = Enumerable.Range(0, steps).Select(i => kinds[i % bottles]).ToArray();

            var shelves = new List<int>[shelfCount];
            for (int i = 0; i < shelfCount; i++)
                shelves[i] = new List<int>();

            foreach (var kind in order.GroupBy(k => k))
            {
                List<int> shelf = shelves.OrderBy(s => s.Count).ThenBy(s => random.Next()).First();
                if (shelf.Count + kind.Count() > shelfPositions)
                    throw new ArgumentOutOfRangeException(nameof(steps), $"{steps} bottles of {bottles} kinds do not fit on {shelfCount} shelves of {shelfPositions} places.");
                shelf.AddRange(kind);
            }

            var covering = new int[shelfCount];
            for (int i = 0; i < coveringBottles; i++)
            {
                int[] open = Enumerable.Range(0, shelfCount).Where(s => covering[s] < shelves[s].Count).ToArray();
                covering[open[random.Next(open.Length)]]++;
            }

            return new HF06BottleData(steps, order, shelves.Select(s => (IReadOnlyList<int>)s.ToArray()).ToArray(), covering);
        }

        /// <summary>
        /// Gets the cash for one bottle put in the crate: all bottles together pay the max win.
        /// </summary>
        /// <param name="bottlesToFind">Bottles to find.</param>
        /// <param name="bottleIndex">Bottles found before this one.</param>
        public long GetCashForBottle(int bottlesToFind, int bottleIndex)
        {
            return HeistXml.Share(_Xml.MaxWin, bottlesToFind, bottleIndex);
        }

        public long StarsWon(long currentWin)
        {
            return _Xml.StarsWon(currentWin, _Xml.MaxWin);
        }
    }
}
