/*
 * Holds one win's symbol, count, value, note and data; for symbol A with count 3, Describe gives
 * "AAA-value-note-data".
 */
using System.Text;
using Kraken.Core.Platform;

namespace Kraken.Core.GameModel.Wins
{
    public class BaseWin
    {
        public object Data;

        public string Note = "";

        public Currency Value;

        public char Symbol;

        public int SymbolCount;

        public override string ToString()
        {
            return "";
        }

        public virtual string Describe()
        {
            StringBuilder output = new StringBuilder();

            for (int i = 0; i < SymbolCount; i++)
                output.Append(Symbol);

            output.AppendFormat("-{0}-{1}-{2}", Value, Note, Data ?? "");

            return output.ToString();
        }
    }
}
