using System.Collections.Generic;
using System.Xml.Linq;

using Kraken.Core.GameLogic;
using Kraken.Core.GameModel.Wins;

namespace Kraken.Core.GameModel.WinHandler
{
    /// <summary>
    /// Subclasses turn a symbol window into wins. The parent game model stays null until
    /// SetGameModel is called.
    /// </summary>
    public abstract class BaseWinHandler : ParsedObject
    {
        /// <summary> Index used for symbol ids in the window</summary>
        public const int SYMBOL_IDS = 0;
        /// <summary> Index used for symbol multipliers in the window </summary>
        public const int SYMBOL_MULTIPLIER = 1;
        /// <summary> Index used for wild multipliers in the window or spin indices. </summary>
        public const int WILD_MULTIPLIER = 2;
        protected GameModel _ParentGameModel;

        /// <summary> Given a window of series of characters aligned to where different symbols are detected in a window, return a list of wins.
        /// Multiple symbol indexes in the window may be used to indicate various other properties, such as complex multiplier sharing</summary>
        /// <param name="window">Window with symbol information - various symbol characteristics may be encoded based on the index used.</param>
        /// <returns>A list of wins for this window.</returns>
        public abstract List<BaseWin> DetectWins(char[][] window);

        protected BaseWinHandler(string name) : base(name) { }
        
        internal BaseWinHandler(XElement node) : base(node) { }
        /// <summary>Creates a new BaseWinHandler and sets an empty name.</summary>
        internal BaseWinHandler() : base("") { }

        /// <summary>
        /// Virtual so subclasses can pass the model on to what they own.
        /// </summary>
        public virtual void SetGameModel(GameModel parentGameModel)
        {
            _ParentGameModel = parentGameModel;
        }
    }
}
