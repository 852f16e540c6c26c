using System;
using System.Linq;
using System.Collections.Generic;
using System.Xml.Linq;
using Kraken.Core.ErrorManagement.Exceptions;

using Kraken.Core.GameLogic;

namespace Kraken.Core.GameModel.PickTable
{
    /// <summary>
    /// Each child element holds one choice as space-separated integers.
    /// </summary>
    public class PickTable : ParsedObject
    {
        private GameModel _ParentGameModel;

        private readonly List<int[]> _Choices;

        /// <summary>
        /// Creates a new PickTable from the xml node passed in.
        /// </summary>
        /// <param name="parentGameModel">The game model this pick table belongs to.</param>
        /// <param name="node">The xml made to deserialize this PickTable from.</param>
        public PickTable(GameModel parentGameModel, XElement node) : base(node)
        {
            _Choices=new List<int[]>();
            _ParentGameModel = parentGameModel;
                //Just choices
                foreach (XElement choice in node.Elements())
                {
                    // "3 1 4" becomes {3, 1, 4}. A doubled space yields an empty token, and
                    // int.Parse throws on it.
                    _Choices.Add(choice.Value.Split(' ').Select(int.Parse).ToArray());
                }
        }

        public override void Dispose()
        {
            _Choices.Clear();
            _ParentGameModel = null;
            base.Dispose();
        }

        /// <summary>
        /// Get the result from this pick table.
        /// </summary>
        /// <returns>A result from this pick table.</returns>
        public int[] GetResult()
        {
            // Returns the stored array itself, so a caller changing it changes the table. The
            // index comes from GetRandom with the choice count.
            return _Choices[_ParentGameModel.GetRandom(_Choices.Count)];
        }

        public int[] GetResult(int choice)
        {
            if (choice < 0 || choice >= _Choices.Count)
            {
                throw new ArgumentOutOfRangeException($"{choice} is out of range of picktable: {Name}");
            }
            return _Choices[choice];
        }

        public int TableLength => _Choices.Count;
    }
}
