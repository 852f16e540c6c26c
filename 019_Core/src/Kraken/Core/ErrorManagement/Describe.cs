/*
 * Builds a multi-line text report of an exception: its message, stack trace and target site, then
 * the same three lines for each inner exception down the chain, outermost first. A null exception
 * yields a fixed one-line message instead.
 */
using System.Text;

namespace Kraken.Core.ErrorManagement
{
    public static class Describe
    {
        public static string DescribeException(System.Exception e)
        {
            StringBuilder returnstring = new StringBuilder();
            if (e == null) { returnstring.Append("No excpetion provided"); return returnstring.ToString(); }
            returnstring.AppendLine("Exception : " + e.Message);
            returnstring.AppendLine("AT : " + e.StackTrace);
            returnstring.AppendLine("Target Site: " + e.TargetSite);
            while (e.InnerException != null)
            {
                returnstring.AppendLine("Inner Exception : " + e.InnerException.Message);
                returnstring.AppendLine("AT : " + e.InnerException.StackTrace);
                returnstring.AppendLine("Target Site : " + e.InnerException.TargetSite);
                e = e.InnerException;

            }
            return returnstring.ToString();
        }
    }
}
