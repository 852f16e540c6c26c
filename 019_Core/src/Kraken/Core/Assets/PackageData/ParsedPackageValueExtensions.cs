/*
 * Reads typed values by name from a package's list of name/value pairs. A plain lookup takes the
 * first string value with that name and replaces each known !name environmental token with its
 * registered value. It then evaluates at most one binary arithmetic operator and parses the result
 * into the requested type. Vector2, Vector3, Rect and Colour values are assembled from sibling
 * entries named with suffixes such as -X and -Y, easing functions are picked by name, and arrays
 * come from splitting one string. The Try methods report existence separately, and missing values
 * fall back to the type's default.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Glide;
using OpenTK;

namespace Kraken.Core.Assets.PackageData
{
	public static class ParsedPackageValueExtensions
	{
		//################### Supporting Methods ###################//

		private static string ReplaceEnvironmentals(string currentValue){
			var matches = Regex.Matches(currentValue,@"\B(\![a-zA-Z_]+\b)(?!;)");
			foreach (Match match in matches)
			{
				if (PackageEnvironmentals.Environmentals.TryGetValue(match.Value, out var environmental))
				{
					var newValue = "";
					// Rebuilds the string one character at a time, writing the replacement at the
					// match start and skipping the rest of the token's characters.
					for (var i = 0; i < currentValue.Length; i++){
						if (i == match.Index){
							// A null extraction appends nothing, so the token is simply removed.
							newValue += Extract(environmental.Item1, environmental.Item2)?.ToString();
						}
						else if (i < match.Index || i >= match.Index + match.Length){
							newValue += currentValue[i].ToString();
						}
					}
					currentValue = newValue;
					// Matching restarts on the rebuilt string because the remaining match indexes
					// no longer fit the new text.
					return ReplaceEnvironmentals(currentValue);
				}
			}
			return currentValue;
		}

		/// <summary>
		/// Evaluates one operator, trying '-', '+', '/' and '*' in that order, and only when the
		/// value splits into exactly two parts on that character. Both operands are parsed with
		/// Extract as the requested numeric type, and the result is formatted in invariant culture
		/// so that Extract can parse it again. Example for int: "800-10" gives "790". "1+2+3"
		/// splits into three parts on '+', so no operator applies and it is returned unchanged, as
		/// are values of any non-numeric type.
		/// </summary>
		private static string ApplyOperators(string value, Type type){
			var split = value.Split('-');
			if (split.Length == 2){
				if (type == typeof(int))
					return ((int) Extract(split[0], type) - (int) Extract(split[1], type)).ToString(CultureInfo.InvariantCulture);
				if (type == typeof(long))
					return ((long) Extract(split[0], type) - (long) Extract(split[1], type)).ToString(CultureInfo.InvariantCulture);
				if (type == typeof(float))
					return ((float) Extract(split[0], type) - (float) Extract(split[1], type)).ToString(CultureInfo.InvariantCulture);
				if (type == typeof(double))
					return ((double) Extract(split[0], type) - (double) Extract(split[1], type)).ToString(CultureInfo.InvariantCulture);
			}
			split = value.Split('+');
			if (split.Length == 2){
				if (type == typeof(int))
					return ((int) Extract(split[0], type) + (int) Extract(split[1], type)).ToString(CultureInfo.InvariantCulture);
				if (type == typeof(long))
					return ((long) Extract(split[0], type) + (long) Extract(split[1], type)).ToString(CultureInfo.InvariantCulture);
				if (type == typeof(float))
					return ((float) Extract(split[0], type) + (float) Extract(split[1], type)).ToString(CultureInfo.InvariantCulture);
				if (type == typeof(double))
					return ((double) Extract(split[0], type) + (double) Extract(split[1], type)).ToString(CultureInfo.InvariantCulture);
			}
			split = value.Split('/');
			if (split.Length == 2){
				if (type == typeof(int))
					return ((int) Extract(split[0], type) / (int) Extract(split[1], type)).ToString(CultureInfo.InvariantCulture);
				if (type == typeof(long))
					return ((long) Extract(split[0], type) / (long) Extract(split[1], type)).ToString(CultureInfo.InvariantCulture);
				if (type == typeof(float))
					return ((float) Extract(split[0], type) / (float) Extract(split[1], type)).ToString(CultureInfo.InvariantCulture);
				if (type == typeof(double))
					return ((double) Extract(split[0], type) / (double) Extract(split[1], type)).ToString(CultureInfo.InvariantCulture);
			}
			split = value.Split('*');
			if (split.Length == 2){
				if (type == typeof(int))
					return ((int) Extract(split[0], type) * (int) Extract(split[1], type)).ToString(CultureInfo.InvariantCulture);
				if (type == typeof(long))
					return ((long) Extract(split[0], type) * (long) Extract(split[1], type)).ToString(CultureInfo.InvariantCulture);
				if (type == typeof(float))
					return ((float) Extract(split[0], type) * (float) Extract(split[1], type)).ToString(CultureInfo.InvariantCulture);
				if (type == typeof(double))
					return ((double) Extract(split[0], type) * (double) Extract(split[1], type)).ToString(CultureInfo.InvariantCulture);
			}
			return value;
		}

		/// <summary>
		/// Skips nested ParsedPackage entries and takes the first entry with this name. A missing
		/// entry, or a value that is not a string, gives null. Environmentals are replaced before
		/// operators are applied, so an environmental can supply an operand.
		/// </summary>
		private static object Value(this List<Tuple<string,object>> data, string name, Type type){
			var value = data.Where(s => !(s.Item2 is ParsedPackage)).ToList().FirstOrDefault(s => s.Item1 == name)?.Item2 as string;
			if (value == null)
				return null;
			//Replace environmentals within value
			value = ReplaceEnvironmentals(value);
			//Apply operators
			value = ApplyOperators(value, type);
			return Extract(value, type);
		}
		
		private static T Value<T>(this List<Tuple<string,object>> data, string name){
			var value = data.Value(name, typeof(T)) ?? default(T);
			return (T) value;
		}
		
		/// <summary>
		/// Parses text as the requested type in invariant culture. For numbers and bool, a failed
		/// TryParse leaves 0 or false, so text such as "abc" read as an int yields 0 instead of an
		/// error. Enums go through Enum.Parse, and any other type returns null.
		/// </summary>
		private static object Extract(string value, Type type){
			if (type == typeof(float))
			{
				float.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out var result);
				return Convert.ChangeType(result, type, CultureInfo.InvariantCulture);
			}

			if (type == typeof(double))
			{
				double.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out var result);
				return Convert.ChangeType(result, type, CultureInfo.InvariantCulture);
			}

			if (type == typeof(int))
			{
				int.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out var result);
				return Convert.ChangeType(result, type, CultureInfo.InvariantCulture);
			}

			if (type == typeof(long))
			{
				long.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out var result);
				return Convert.ChangeType(result, type, CultureInfo.InvariantCulture);
			}
            
			if (type == typeof(string)){
				return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
			}
			if (type == typeof(bool))
			{
				bool.TryParse(value, out var result);
				return Convert.ChangeType(result, type, CultureInfo.InvariantCulture);
			}
			if (type.IsEnum)
			{
				return Convert.ChangeType(Enum.Parse(type,value), type);
			}
			return null;
		}
		
		private static T Extract<T>(string value){
			return (T) Extract(value, typeof(T));
		}
		
		
		
		
		//################### List<Tuple<string,object>> Value Extensions ###################//
		
		public static object GetValue(this List<Tuple<string,object>> data, Type type, string name){
			if (type == typeof(Vector2)){
				var x = data.GetValue<float>(name + "-X");
				var y = data.GetValue<float>(name + "-Y");
				return Convert.ChangeType(new Vector2(x, y), type);
			}
			if (type == typeof(Vector3)){
				var x = data.GetValue<float>(name + "-X");
				var y = data.GetValue<float>(name + "-Y");
				var z = data.GetValue<float>(name + "-Z");
				return Convert.ChangeType(new Vector3(x, y, z), type);
			}
			if (type == typeof(Rect)){
				var x = data.GetValue<float>(name + "-X");
				var y = data.GetValue<float>(name + "-Y");
				var width = data.GetValue<float>(name + "-Width");
				var height = data.GetValue<float>(name + "-Height");
				return Convert.ChangeType(new Rect(x, y, width, height), type);
			}
			if (type == typeof(Colour)){
				var r = data.GetValue<float>(name + "-R");
				var g = data.GetValue<float>(name + "-G");
				var b = data.GetValue<float>(name + "-B");
				var a = data.GetValue<float>(name + "-A");
				return Convert.ChangeType(new Colour(r,g,b,a), type);
			}
			// The easing name itself is read as a string, so environmentals are replaced before it
			// is compared with the names below.
			if (type == typeof(Func<float, float>)){
				Func<float, float> func = null;
				var value = data.GetValue<string>(name);
				
				switch (value){
					case "ElasticOut":{
						func = Ease.ElasticOut;
						break;
					}
					case "ElasticIn":{
						func = Ease.ElasticIn;
						break;
					}
					case "ElasticInOut":{
						func = Ease.ElasticInOut;
						break;
					}
					case "BackIn":{
						func = Ease.BackIn;
						break;
					}
					case "BackOut":{
						func = Ease.BackOut;
						break;
					}
					case "BackInOut":{
						func = Ease.BackInOut;
						break;
					}
					case "BounceIn":{
						func = Ease.BounceIn;
						break;
					}
					case "BounceOut":{
						func = Ease.BounceOut;
						break;
					}
					case "BounceInOut":{
						func = Ease.BounceInOut;
						break;
					}
					case "CircIn":{
						func = Ease.CircIn;
						break;
					}
					case "CircOut":{
						func = Ease.CircOut;
						break;
					}
					case "CircInOut":{
						func = Ease.CircInOut;
						break;
					}
					case "CubeIn":{
						func = Ease.CubeIn;
						break;
					}
					case "CubeOut":{
						func = Ease.CubeOut;
						break;
					}
					case "CubeInOut":{
						func = Ease.CubeInOut;
						break;
					}
					case "ExpoIn":{
						func = Ease.ExpoIn;
						break;
					}
					case "ExpoOut":{
						func = Ease.ExpoOut;
						break;
					}
					case "ExpoInOut":{
						func = Ease.ExpoInOut;
						break;
					}
					case "QuadIn":{
						func = Ease.QuadIn;
						break;
					}
					case "QuadOut":{
						func = Ease.QuadOut;
						break;
					}
					case "QuadInOut":{
						func = Ease.QuadInOut;
						break;
					}
					case "QuartIn":{
						func = Ease.QuartIn;
						break;
					}
					case "QuartOut":{
						func = Ease.QuartOut;
						break;
					}
					case "QuartInOut":{
						func = Ease.QuartInOut;
						break;
					}
					case "QuintIn":{
						func = Ease.QuintIn;
						break;
					}
					case "QuintOut":{
						func = Ease.QuintOut;
						break;
					}
					case "QuintInOut":{
						func = Ease.QuintInOut;
						break;
					}
					case "SineIn":{
						func = Ease.SineIn;
						break;
					}
					case "SineOut":{
						func = Ease.SineOut;
						break;
					}
					case "SineInOut":{
						func = Ease.SineInOut;
						break;
					}
				}
				// An unrecognised or missing name leaves func null, so null is returned and
				// GetValue<T> falls back to default.
				if (func != null){
					return Convert.ChangeType(func, type, CultureInfo.InvariantCulture);
				}
				return null;
			}
			return data.Value(name, type);
		}

		public static object GetValue(this ParsedPackage package, Type type, string name){
			return package.Values.GetValue(type, name);
		}

		/// <summary>
		/// A null result is replaced by default(T) before the cast, so a missing int reads as 0
		/// instead of failing to unbox.
		/// </summary>
		public static T GetValue<T>(this List<Tuple<string,object>> data, string name){
			var val = data.GetValue(typeof(T), name) ?? default(T);
			return (T) val;
		}

		public static T GetValue<T>(this ParsedPackage package, string name){
			return package.Values.GetValue<T>(name);
		}

		/// <summary>
		/// The value is always filled in first. Existence is then judged by names alone: a
		/// composite type needs every suffixed component entry, and any other type needs an entry
		/// with exactly this name. This name check also counts nested ParsedPackage entries and
		/// values that are not strings, which Value skips, so true can come with a null or default
		/// value.
		/// </summary>
		public static bool TryGetValue(this List<Tuple<string,object>> data, string name, Type type, out object value){
			value = data.GetValue(type, name);
			var exists = data.Any(s => s.Item1.Equals(name));
			if (type == typeof(Vector2)){
				exists = data.Any(v => v.Item1.Equals(name + "-X")) && data.Any(v => v.Item1.Equals(name + "-Y"));
			} else if (type == typeof(Vector3)){
				exists = data.Any(v => v.Item1.Equals(name + "-X")) && data.Any(v => v.Item1.Equals(name + "-Y")) &&
				         data.Any(v => v.Item1.Equals(name + "-Z"));
			} else if (type == typeof(Rect)){
				exists = data.Any(s => s.Item1.Equals(name + "-X")) && data.Any(s => s.Item1.Equals(name + "-Y")) &&
				         data.Any(s => s.Item1.Equals(name + "-Width")) && data.Any(s => s.Item1.Equals(name + "-Height"));
			} else if (type == typeof(Colour)){
				exists = data.Any(s => s.Item1.Equals(name + "-R")) && data.Any(s => s.Item1.Equals(name + "-G")) &&
				         data.Any(s => s.Item1.Equals(name + "-B")) && data.Any(s => s.Item1.Equals(name + "-A"));
			}
			return exists;
		}

		public static bool TryGetValue<T>(this List<Tuple<string,object>> data, string name, out T value){
			var exists = data.TryGetValue(name, typeof(T), out var val);
			// Replaces null with default(T) so that the cast works for value types.
			value = (T) (val ?? default(T));
			return exists;
		}

		public static bool TryGetValue<T>(this ParsedPackage package, string name, out T value){
			var exists = package.Values.TryGetValue(name, out value);
			return exists;
		}

		/// <summary>
		/// Reads one string entry, with environmentals already replaced, and splits it on each
		/// character of splitter, dropping empty pieces. It then removes commas, spaces and
		/// newlines from every piece and parses each with Extract. Example for int: "1, 2,,3" gives
		/// [1, 2, 3]. Missing or empty text returns null rather than an empty array, and numeric
		/// pieces that fail to parse become 0.
		/// </summary>
		public static T[] GetArray<T>(this List<Tuple<string, object>> data, string name, string splitter = ","){
			var value = data.GetValue<string>(name);
			if (string.IsNullOrEmpty(value))
				return null;
			var split = value.Split(splitter.ToCharArray(), StringSplitOptions.RemoveEmptyEntries)
				.Select(s => Regex.Replace(s, "[, \\n]+", ""))
				.Where(s => !string.IsNullOrEmpty(s))
				.ToArray();
			var val = Array.ConvertAll(split, s => Extract(s, typeof(T)));
			var returnVal = new T[val.Length];
			for (var i = 0; i < returnVal.Length; i++){
				returnVal[i] = (T) Convert.ChangeType(val[i],typeof(T), CultureInfo.InvariantCulture);
			}
			return returnVal;
		}

		public static T[] GetArray<T>(this ParsedPackage package, string name){
			return package.Values.GetArray<T>(name);
		}

		/// <summary>
		/// The result reports only whether an entry with exactly this name exists, whatever was
		/// parsed. The value is null when the text is missing or empty.
		/// </summary>
		public static bool TryGetArray<T>(this List<Tuple<string, object>> data, string name, out T[] value ){
			value = data.GetArray<T>(name);
			return data.Any(s => s.Item1.Equals(name));
		}

		public static bool TryGetArray<T>(this ParsedPackage package, string name, out T[] value){
			value = package.GetArray<T>(name);
			return package.Values.Any(s => s.Item1.Equals(name));
		}
	}
}
