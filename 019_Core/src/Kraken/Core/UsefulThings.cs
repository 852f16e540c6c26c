/*
 * Shared helpers: XML parsing of number pairs, weight and value lists and typed attributes;
 * generic clamp and normalise extensions; enum length; recursive jagged-array creation; and two
 * shuffles, one returning a copy and one working in place. Also declares the Preserve attribute
 * used elsewhere.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Kraken.Core
{
	public static class UsefulThings
	{
		public const float EPSILON = 1.1754944E-38f;

		public static int[,] ParseXMLTypeNumberList(XElement nodeToConvert)
		{
			if (nodeToConvert == null)
				throw new ArgumentNullException(nameof(nodeToConvert));
			var ret = new List<Tuple<int, int>>();

			// Only the text of the first descendant is read, one pair per line, e.g. lines "3,5"
			// and "7,1" become {{3,5},{7,1}}. Lines with fewer than two parts are skipped and
			// extra parts are ignored. A non-number throws, and a node with no descendants makes
			// First throw.
			var reader = new System.IO.StringReader(nodeToConvert.Descendants().First().Value);
			while (true)
			{
				var line = reader.ReadLine();
				if (line == null)
					break;
				var bits = line.Split(',');
				if (bits.Length >= 2)
					ret.Add(new Tuple<int, int>(int.Parse(bits[0]), int.Parse(bits[1])));
			}
			var retArray = new int[ret.Count, 2];
			for (var i = 0; i < ret.Count; i++)
			{
				retArray[i, 0] = ret[i].Item1;
				retArray[i, 1] = ret[i].Item2;
			}
			return retArray;
		}

		public static int[][] ParseXMLToWeightsValues(XElement nodeToConvert)
		{
			if (nodeToConvert == null)
				throw new ArgumentNullException(nameof(nodeToConvert));
			var values = new int[0];
			var weights = new int[0];
			// Names match case-insensitively across all descendants. A later match overwrites an
			// earlier one, and a missing element leaves an empty array.
			foreach (var xElement in nodeToConvert.Descendants())
			{
				if (xElement.Name.ToString().ToLower() == "values")
					values = ConvertToIntArray(xElement.Value);
				if (xElement.Name.ToString().ToLower() == "weights")
					weights = ConvertToIntArray(xElement.Value);
			}

			// Weights come first and values second.
			return new[] {weights, values};
		}

		private static int[] ConvertToIntArray(string p)
		{
			// An empty part, as in "1,,2", makes Convert.ToInt32 throw.
			var bits = p.Split(',');
			var conv = new int[bits.Length];
			for (var i = 0; i < bits.Length; i++)
			{
				conv[i] = Convert.ToInt32(bits[i]);
			}

			return conv;
		}

		public static T Clamp<T>(this T val, T min, T max) where T : IComparable<T>
		{
			if (val.CompareTo(min) < 0)
				return min;
			if (val.CompareTo(max) > 0)
				return max;
			return val;
		}

		public static float Normalise<T>(this T val, T min, T max) where T : IConvertible
		{
			try
			{
				var _val = Convert.ToSingle(val);
				var _min = Convert.ToSingle(min);
				var _max = Convert.ToSingle(max);
				// Maps min to 0 and max to 1, e.g. 15 in 10..20 gives 0.5; values outside the
				// range land outside 0..1. Equal min and max gives infinity or NaN through float
				// division rather than an exception.
				return (_val - _min) / (_max - _min);
			}
			catch
			{
				return Convert.ToSingle(val);
			}
		}

		public static void DisposeIfNotNull<T>(this T obj) where T : class, Interfaces.IDisposable
		{
			obj?.Dispose();
		}

		public static int Length(this Type type)
		{
			try
			{
				return Enum.GetValues(type).Length;
			}
			catch (Exception)
			{
				// Enum.GetValues rejects non-enum types; that rejection is rethrown as
				// InvalidOperationException.
				throw new InvalidOperationException("This method is valid for enums only");
			}
		}

		public static T CreateJaggedArray<T>(params int[] lengths)
		{
			// T must be an array type such as int[][], with one length per level. For example,
			// CreateJaggedArray<int[][]>(2, 3) builds 2 rows of 3 ints.
			return (T)InitializeJaggedArray(typeof(T).GetElementType(), 0, lengths);
		}

		private static object InitializeJaggedArray(Type type, int index, IList<int> lengths)
		{
			var array = Array.CreateInstance(type, lengths[index]);
			var elementType = type.GetElementType();

			// Recursion stops at a non-array element type, so extra lengths are ignored; too few
			// lengths runs the index past the list and throws.
			if (elementType == null)
				return array;
			for (var i = 0; i < lengths[index]; i++)
			{
				array.SetValue(InitializeJaggedArray(elementType, index + 1, lengths), i);
			}

			return array;
		}

		public static T GetXmlAttributeOrDefault<T>(XAttribute att, T defaultAtt)
		{
			if (att == null)
				return defaultAtt;
			// Parsing uses the current culture; any type not listed throws
			// InvalidOperationException.
			if (typeof(T) == typeof(int))
				return (T) (object) int.Parse(att.Value);
			if (typeof(T) == typeof(float))
				return (T) (object) float.Parse(att.Value);
			if (typeof(T) == typeof(bool))
				return (T) (object) bool.Parse(att.Value);
			if (typeof(T) == typeof(double))
				return (T) (object) double.Parse(att.Value);
			if (typeof(T) == typeof(decimal))
				return (T) (object) decimal.Parse(att.Value);
			if (typeof(T) == typeof(long))
				return (T) (object) long.Parse(att.Value);
			if (typeof(T) == typeof(string))
				return (T) (object) att.Value;
			throw new InvalidOperationException("Type passed in is invalid!");
		}

		public static List<T> Shuffle<T>(this IList<T> list, Random rng)
		{
			// Draws items at random from a copy without replacement, so the input list stays
			// unchanged; each RemoveAt shifts later items.
			var values = list.ToList();
			var ret = new List<T>(list.Count);
			while (values.Count > 0)
			{
				var index = rng.Next(values.Count);
				ret.Add(values[index]);
				values.RemoveAt(index);
			}

			return ret;
		}

		public static void ShuffleThis<T>(this IList<T> list, Random rng)
		{
			// Fisher–Yates in place: walking n down from the end, each slot swaps with a random
			// index from 0 to n inclusive, so every permutation is equally likely given a uniform
			// rng.
			var n = list.Count;
			while (n > 1)
			{
				n--;
				var k = rng.Next(n + 1);
				var value = list[k];
				list[k] = list[n];
				list[n] = value;
			}
		}

		public sealed class PreserveAttribute : Attribute
		{
			public bool AllMembers;
			public bool Conditional;
		}
	}
}
