/*
 * Wraps a whole-number amount held in a long and gives it checked arithmetic, comparisons and
 * region-specific formatting. Values are made through the constructors or an explicit cast from
 * long and read back with an explicit cast to long. The comparison and arithmetic operators use
 * only the raw value, so a Currency carries no region and the caller chooses one when formatting.
 */
using System;
using System.Globalization;
// ReSharper disable PossibleInvalidOperationException
// ReSharper disable InconsistentNaming
// ReSharper disable NonReadonlyMemberInGetHashCode

namespace Kraken.Core.Platform {
	public struct Currency {

		/// <summary>
		/// The raw amount; the GBP, EURO and USD formats read it as hundredths, so 1234 means
		/// 12.34, while CREDITS prints it unchanged.
		/// </summary>
		private long _Value;

		public enum SupportedRegion {
			CREDITS,
			GBP,
			EURO,
			USD,
			/// <summary>
			/// Declared last, so its value, 4, equals the number of members above it.
			/// </summary>
			SUPPORTED_CURRENCY_TYPES
		}

		public Currency( long i ) {
			_Value = i;
		}

		public Currency( Currency i ) {
			_Value = i._Value;
		}

		#region Conversions

		public static explicit operator long( Currency c ) {
			return ( c._Value );
		}

		/// <summary>
		/// Both conversions are explicit, so a long never becomes a Currency, or back, without a
		/// visible cast.
		/// </summary>
		public static explicit operator Currency( long val ) {
			return new Currency { _Value = val };
		}
		
		#endregion

		#region Mathematical_Operations

		public static Currency operator +( Currency c1, Currency c2 )
		{
			// checked makes a result outside the long range throw OverflowException instead of
			// wrapping around.
			return new Currency { _Value = checked( c1._Value + c2._Value ) };
		}

		public static Currency operator -( Currency c1, Currency c2 )
		{
			return new Currency { _Value = checked( c1._Value - c2._Value ) };
		}

		public static Currency operator *( Currency c1, Currency c2 )
		{
			// Multiplies two raw values, so a count must be cast too: (Currency)150 * (Currency)3
			// holds 450.
			return new Currency { _Value = checked( c1._Value * c2._Value ) };
		}

		public static Currency operator /( Currency c1, Currency c2 ) {
			// Division always throws NotSupportedException, so Currency / Currency compiles but
			// fails at run time.
			throw new NotSupportedException( "Dividing currency; a non floating type, is a big no no" );
		}
		
		#endregion

		public static Currency Min( Currency c1, Currency c2 ) {
			// When both are equal, c2 is returned, and it holds the same value.
			return c1 < c2 ? c1 : c2;
		}

		public override string ToString() {
			// Invariant culture keeps the text independent of the device locale.
			return _Value.ToString( CultureInfo.InvariantCulture );
		}

		public string ToString(SupportedRegion region) {
			switch (region) {
			case SupportedRegion.CREDITS:
				return $"{_Value:D1}";
			case SupportedRegion.GBP:
				// Whole units, then the remainder padded to two digits: 1234 gives £12.34 and 5
				// gives £0.05.
				return $"£{(_Value/100):D1}.{(_Value%100):D2}";
			case SupportedRegion.EURO:
				return $"#{(_Value / 100):D1}.{( _Value%100 ):D2}";
			case SupportedRegion.USD:
				return $"${(_Value / 100):D1}.{( _Value%100 ):D2}";
			default:
				return "Unknown";
			}
		}

		#region Equality

		/// <summary>
		/// A boxed long with the same raw value also counts as equal, so new Currency(5).Equals(5L)
		/// is true; a boxed int 5 matches neither branch and gives false.
		/// </summary>
		public override bool Equals(object obj) {
			if ( obj == null ) {
				return false;
			}
			if ( obj is Currency ) {
				return ( ( Currency )obj )._Value == _Value;
			}
			if ( obj is long ) {
				return ( long )obj == _Value;
			}					
			return false;
		}

		/// <summary>
		/// Hashes only the raw value, which keeps it consistent with Equals and ==.
		/// </summary>
		public override int GetHashCode() {
			return _Value.GetHashCode();
		}

		public static bool operator ==(Currency c1, Currency c2)
		{
			return c1._Value == c2._Value;
		}

		public static bool operator !=( Currency c1, Currency c2 ) {
			return c1._Value != c2._Value;
		}

		public static bool operator >( Currency c1, Currency c2 ) {
			return c1._Value > c2._Value;
		}

		public static bool operator >=(Currency c1, Currency c2)
		{
			return c1._Value >= c2._Value;
		}

		public static bool operator <(Currency c1, Currency c2)
		{
			return c1._Value < c2._Value;
		}

		public static bool operator <=(Currency c1, Currency c2)
		{
			return c1._Value <= c2._Value;
		}

		#endregion

	}
}
