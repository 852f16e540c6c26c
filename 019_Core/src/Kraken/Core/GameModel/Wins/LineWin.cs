/*
 * Records a win on one winline, with a grid of matched positions that ParseWinPositions builds row
 * by row and GetPositionsAsString prints back.
 */
using System.Collections.Generic;
using System.Text;

namespace Kraken.Core.GameModel.Wins
{
	public class LineWin : BaseWin
	{
        public List<List<bool>> WinPositions = new List<List<bool>>();

	    public float WildMultValue;

	    public int WinLine;

	    /// <summary>
	    /// Each call appends one row: '1' adds true and increments SymbolCount, '0' adds false, and
	    /// any other character is skipped. For example, "11010" adds three to SymbolCount.
	    /// </summary>
	    public void ParseWinPositions(string positions)
        {
            List<bool> positionsArray = new List<bool>();

            foreach (char pos in positions)
                switch (pos)
                {
                    case '1':
                        SymbolCount++;
                        positionsArray.Add(true);
                        break;
                    case '0':
                        positionsArray.Add(false);
                        break;
                }

            WinPositions.Add(positionsArray);
        }

        public string GetPositionsAsString()
        {
            StringBuilder output = new StringBuilder();

            for (int i = 0; i < WinPositions.Count; i++)
            {
                foreach (bool b in WinPositions[i])
                    output.Append(b?"1":"0");

                // Rows are joined by commas with none after the last, e.g. "110,001".
                if(i<WinPositions.Count-1)
                    output.Append(',');
            }

            return output.ToString();
        }

        override public string ToString()
        {
            return string.Format("{0},{1},{2},{3}", Symbol, Value, WildMultValue, GetPositionsAsString());
        }


	    override public string Describe()
	    {
	        return string.Format("{0}x{1} on line {2} for {3}", SymbolCount, Symbol, WinLine + 1, Value);
	    }
	}

}
