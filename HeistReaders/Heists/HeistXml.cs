using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace HeistReaders.Heists
{
    /// <summary>
    /// Reads the heist model string that the game server sends for one heist play
    /// (<c>HeistPlayData.ModelData</c>, the joined <c>HeistInstance.CustomData</c>), shared by all twelve parsers.
    /// </summary>
    /// <remarks>
    /// The string is one small XML document with the root element <c>Heist</c>:
    /// <list type="bullet">
    /// <item>each value is a child element named as the parser member it fills, holding one number written with
    /// the invariant culture (<c>.</c> as decimal point);</item>
    /// <item>a list is one element holding comma-separated numbers (<c>&lt;Taps&gt;15,20,12,18&lt;/Taps&gt;</c>);</item>
    /// <item>a list of lists is one element with a <c>Stage</c> child per inner list
    /// (<c>&lt;ParcelsToHighlight&gt;&lt;Stage&gt;1,4,2&lt;/Stage&gt;&lt;Stage&gt;3,0,5,2&lt;/Stage&gt;&lt;/ParcelsToHighlight&gt;</c>);</item>
    /// <item>every document also holds <c>TwoStarThreshold</c>: the fraction (0..1) of the full win from which
    /// two stars are given (the server's <c>HeistInstance.TwoStarThreshold</c>).</item>
    /// </list>
    /// Elements a parser does not read are ignored. A missing element or a value that is not a number raises a
    /// <see cref="FormatException"/>.
    /// </remarks>
    internal sealed class HeistXml
    {
        private readonly string _Heist;
        private readonly XElement _Root;

        /// <summary>
        /// Parses the server string of a heist.
        /// </summary>
        /// <param name="serverString">The model XML.</param>
        /// <param name="maxWin">The most the heist can pay out (the server's skill win).</param>
        /// <param name="heist">The parser's name, for error messages.</param>
        public HeistXml(string serverString, long maxWin, string heist)
        {
            _Heist = heist;

            if (string.IsNullOrWhiteSpace(serverString))
                throw Error("the server string is empty");

            try
            {
                _Root = XDocument.Parse(serverString).Root;
            }
            catch (XmlException e)
            {
                throw new FormatException($"{heist}: the server string is not XML: {e.Message}", e);
            }

            if (_Root.Name.LocalName != "Heist")
                throw Error($"the root element is <{_Root.Name.LocalName}>, expected <Heist>");

            MaxWin = maxWin;
            TwoStarThreshold = Double("TwoStarThreshold");
            if (TwoStarThreshold < 0 || TwoStarThreshold > 1)
                throw Error($"<TwoStarThreshold> is {TwoStarThreshold}, expected a fraction from 0 to 1");
        }

        /// <summary>
        /// Gets the most the heist can pay out.
        /// </summary>
        public long MaxWin { get; }

        /// <summary>
        /// Gets the fraction of the full win from which two stars are given.
        /// </summary>
        public double TwoStarThreshold { get; }

        public int Int(string name) => Parse(name, Text(name), ParseInt);

        public long Long(string name) => Parse(name, Text(name), ParseLong);

        public float Float(string name) => Parse(name, Text(name), ParseFloat);

        public double Double(string name) => Parse(name, Text(name), ParseDouble);

        public int[] Ints(string name) => List(name, Text(name), ParseInt);

        public long[] Longs(string name) => List(name, Text(name), ParseLong);

        public float[] Floats(string name) => List(name, Text(name), ParseFloat);

        public double[] Doubles(string name) => List(name, Text(name), ParseDouble);

        /// <summary>
        /// Reads a list of lists: one <c>Stage</c> child per inner list.
        /// </summary>
        public int[][] Stages(string name)
        {
            return Element(name).Elements("Stage").Select(s => List(name, s.Value, ParseInt)).ToArray();
        }

        /// <summary>
        /// Reads a count that must be at least <paramref name="min"/>.
        /// </summary>
        public int Count(string name, int min)
        {
            int value = Int(name);
            if (value < min)
                throw Error($"<{name}> is {value}, expected at least {min}");
            return value;
        }

        /// <summary>
        /// Checks that a list holds exactly one entry per counted thing.
        /// </summary>
        public void CheckLength<T>(string name, IReadOnlyCollection<T> list, string countName, int count)
        {
            if (list.Count != count)
                throw Error($"<{name}> has {list.Count} values, but <{countName}> is {count}");
        }

        /// <summary>
        /// Maps a win to 0..3 stars: none for no win, three for the full win, two from
        /// <see cref="TwoStarThreshold"/> of the full win, one below that.
        /// </summary>
        /// <param name="currentWin">The win so far.</param>
        /// <param name="fullWin">The most the heist hands out as read.</param>
        public long StarsWon(long currentWin, long fullWin)
        {
            if (currentWin <= 0)
                return 0;
            if (currentWin >= fullWin)
                return 3;
            return currentWin >= TwoStarThreshold * fullWin ? 2 : 1;
        }

        /// <summary>
        /// Splits <paramref name="total"/> into <paramref name="parts"/> near-equal whole values that sum up to it,
        /// and returns the one at <paramref name="index"/> (0 outside the parts).
        /// </summary>
        public static long Share(long total, int parts, int index)
        {
            if (parts <= 0 || index < 0 || index >= parts)
                return 0;
            return total / parts + (index < total % parts ? 1 : 0);
        }

        public FormatException Error(string message)
        {
            return new FormatException($"{_Heist}: {message}");
        }

        private XElement Element(string name)
        {
            return _Root.Element(name) ?? throw Error($"<{name}> is missing");
        }

        private string Text(string name) => Element(name).Value;

        private T[] List<T>(string name, string text, Func<string, T> parse)
        {
            if (text.Trim().Length == 0)
                return new T[0];
            return text.Split(',').Select(s => Parse(name, s, parse)).ToArray();
        }

        private T Parse<T>(string name, string text, Func<string, T> parse)
        {
            try
            {
                return parse(text.Trim());
            }
            catch (Exception e) when (e is FormatException || e is OverflowException)
            {
                throw Error($"<{name}> holds '{text.Trim()}', which is not a valid {typeof(T).Name}");
            }
        }

        private static int ParseInt(string s) => int.Parse(s, NumberStyles.Integer, CultureInfo.InvariantCulture);

        private static long ParseLong(string s) => long.Parse(s, NumberStyles.Integer, CultureInfo.InvariantCulture);

        private static float ParseFloat(string s) => float.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture);

        private static double ParseDouble(string s) => double.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture);
    }
}
