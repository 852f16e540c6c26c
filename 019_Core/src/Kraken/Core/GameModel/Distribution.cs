/*
 * Holds a discrete weighted distribution as two parallel integer arrays, weights and values, plus
 * a cached total of the weights (the width). The constructors fill the arrays from int arrays,
 * comma-separated strings or an XML node, and each one then sums the weights into the width.
 * GetValueAtPosition maps a position in [0, width) to the value whose weight band covers it, and
 * GetAverage gives the weighted mean. Setters and the SetNew methods replace the arrays, and those
 * that change the weights recompute the width. After Dispose clears the arrays, every instance
 * member except Dispose and Equals throws IsDisposedException.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Kraken.Core.ErrorManagement.Exceptions;
using Kraken.Core.GameLogic;

namespace Kraken.Core.GameModel
{
    public class Distribution : ParsedObject
    {
        /// <summary>
        /// Sum of all weights. The weight setter, both SetNewWeights overloads and
        /// SetNewOrderedOptions recompute it, but setting Values leaves it unchanged, so every
        /// weight change must go through one of those members.
        /// </summary>
        protected int _DistirbutionWidth;
        /// <summary>
        /// Parallel to _Weights: _Values[i] is the value chosen for the band of width _Weights[i].
        /// </summary>
        protected int[] _Values;
        protected int[] _Weights;

        /// <summary>
        /// Keeps the caller's arrays by reference rather than copying them, so later edits to those
        /// arrays change this distribution but do not update the cached width.
        /// </summary>
        public Distribution(int[] values, int[] weights, string uniqueName = null ) : base( uniqueName )
        {
            if ( values == null )
                throw new ArgumentNullException( nameof( values ) );
            _Weights = weights;
            _Values = values;
            foreach ( var weight in _Weights )
            {
                _DistirbutionWidth += weight;
            }
        }

        /// <summary>
        /// Entries are parsed with Convert.ToInt32, so a non-numeric entry throws FormatException,
        /// and the two strings may give arrays of different lengths.
        /// </summary>
        public Distribution(string values, string weights, string uniqueName = null ) : base(uniqueName)
        {
            if ( values == null )
                throw new ArgumentNullException( nameof( values ) );
            var valueStringArray = values.Split( ',' );
            var weightStringArray = weights.Split( ',' );
            _Weights = new int[weightStringArray.Length];
            _Values = new int[valueStringArray.Length];
            for ( var i = 0; i < weightStringArray.Length; i++ )
            {
                // Empty entries stay zero, so "5,,2" gives weights [5,0,2]; a zero weight makes
                // that value's band empty.
                if ( weightStringArray[i] != null && weightStringArray[i] != "" )
                    _Weights[i] = Convert.ToInt32( weightStringArray[i] );
            }
            for ( var index = 0; index < valueStringArray.Length; index++ )
            {
                if ( valueStringArray[index] != null && valueStringArray[index] != "" )
                    _Values[index] = Convert.ToInt32( valueStringArray[index] );
            }
            foreach ( var weight in _Weights )
            {
                _DistirbutionWidth += weight;
            }
        }

        /// <summary>
        /// The parsing helper returns an array of arrays with weights first and values second; any
        /// exception it throws is replaced by a BadStatsXML without the original detail.
        /// </summary>
        internal Distribution( XElement xmlNode ) : base( xmlNode )
        {
            try
            {
                var nums = UsefulThings.ParseXMLToWeightsValues( xmlNode );
                _Weights = nums[0];
                _Values = nums[1];
            }
            catch
            {
                throw new BadStatsXML();
            }
            if ( _Weights == null || _Values == null )
                throw new BadStatsXML("Values not present or malformed");
            foreach ( var weight in _Weights )
            {
                _DistirbutionWidth += weight;
            }
        }

        #region Ordered Options
        public int[] Weights
        {
            get
            {
                if ( _Disposed )
                    throw new IsDisposedException();
                return _Weights;
            }
            set
            {
                if ( _Disposed )
                    throw new IsDisposedException();
                _Weights = value;
                // A null array gives a width of zero.
                _DistirbutionWidth = value?.Sum() ?? 0;
            }
        }

        public int[] Values
        {
            get
            {
                if ( _Disposed )
                    throw new IsDisposedException();
                return _Values;
            }
            set
            {
                if ( _Disposed )
                    throw new IsDisposedException();
                _Values = value;
            }
        }

        /// <summary>
        /// Joins the weights with commas, then shortens the builder by one to drop the final comma;
        /// on an empty array the builder is already empty, and setting its length to -1 throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public string GetWeightsToString()
        {
            if ( _Disposed )
                throw new IsDisposedException();
            var weightValuePairs = new StringBuilder();
            foreach ( var weight in _Weights )
            {
                weightValuePairs.Append( weight + "," );
            }
            weightValuePairs.Length -= 1;
            return weightValuePairs.ToString();
        }

        public string GetValuesToString()
        {
            if ( _Disposed )
                throw new IsDisposedException();
            var weightValuePairs = new StringBuilder();
            foreach ( var value in _Values )
            {
                weightValuePairs.Append( value + "," );
            }
            weightValuePairs.Length -= 1;
            return weightValuePairs.ToString();
        }

        /// <summary>
        /// The four static helpers below do the same comma join with the same trailing-comma trim;
        /// the weight and value names lead to identical code.
        /// </summary>
        public static string ConvertWeightsToString( int[] values )
        {
            var builder = new StringBuilder();
            foreach ( var value in values )
            {
                builder.Append( value + "," );
            }
            builder.Length -= 1;
            return builder.ToString();
        }

        public static string ConvertValuesToString( int[] values )
        {
            var builder = new StringBuilder();
            foreach ( var value in values )
            {
                builder.Append( value + "," );
            }
            builder.Length -= 1;
            return builder.ToString();
        }

        public static string ConvertWeightsToString( string[] values )
        {
            var builder = new StringBuilder();
            foreach ( var value in values )
            {
                builder.Append( value + "," );
            }
            builder.Length -= 1;
            return builder.ToString();
        }

        public static string ConvertValuesToString( string[] values )
        {
            var builder = new StringBuilder();
            foreach ( var value in values )
            {
                builder.Append( value + "," );
            }
            builder.Length -= 1;
            return builder.ToString();
        }

        /// <summary>
        /// Every comma-separated piece must parse as an int, so "3,,4" fails on the empty middle
        /// piece and a trailing comma also fails.
        /// </summary>
        public static bool CheckDistIsValid( string str)
        {
            if ( str == null )
                return false;
            var splitString = str.Split( ',' );
            if ( splitString.Length == 0 )
                return false;
            foreach ( var t in splitString )
            {
                int num;
                if ( !int.TryParse( t, out  num ) )
                    return false;
            }
            return true;
        }


        /// <summary>
        /// Clears both arrays and zeroes the width before the base disposal.
        /// </summary>
        public override void Dispose()
        {
            _Values = null;
            _Weights = null;
            _DistirbutionWidth = 0;
            base.Dispose();
        }

        /// <summary>
        /// Subtracts weights in order until the remainder goes negative. Weights [2,3,5] and values
        /// [10,20,30] give width 10; position 4 leaves 2 after the first weight and -1 after the
        /// second, so it returns 20. The range check keeps the loop inside the array when the
        /// weights are non-negative.
        /// </summary>
        public virtual int GetValueAtPosition( int position )
        {
            if ( _Disposed )
                throw new IsDisposedException();
            if ( position < 0 || position >= _DistirbutionWidth )
                throw new ArgumentOutOfRangeException( nameof( position ), "Position must be between 0(inclusive) and the distribution width(exclusive)" );
            var pos = position;
            var index = 0;
            while ( true )
            {
                pos -= _Weights[index];
                if ( pos <0 )
                    break;
                index++;
            }
            return _Values[index];
        }

        /// <summary>
        /// Integer weighted mean, truncated toward zero: weights [1,3] and values [10,20] give 70/4
        /// = 17. A width of zero makes the division throw DivideByZeroException, and values beyond
        /// the end of _Weights are ignored.
        /// </summary>
        public virtual int GetAverage()
        {
            if ( _Disposed )
                throw new IsDisposedException();
            var combined = 0;
            for ( var i = 0; i < _Weights.Length; i++ )
            {
                combined += _Weights[i] * _Values[i];
            }
            return combined/_DistirbutionWidth;
        }

        public virtual int GetDistributionWidth()
        {
            if ( _Disposed )
                throw new IsDisposedException();
            return _DistirbutionWidth;
        }

        /// <summary>
        /// Replaces the whole weight array and then recomputes the width from the new entries.
        /// </summary>
        public virtual void SetNewWeights( string[] weights )
        {
            if ( _Disposed )
                throw new IsDisposedException();
            _Weights = new int[weights.Length];
            for ( var i = 0; i < weights.Length; i++ )
            {
                _Weights[i] = Convert.ToInt32( weights[i] );
            }
            _DistirbutionWidth = _Weights.Sum();
        }

        public virtual void SetNewWeights(string value)
        {
            if ( _Disposed )
                throw new IsDisposedException();
            var weights = value.Split(',');
            _Weights = new int[weights.Length];
            for(var i = 0 ; i < weights.Length ; i ++ )
            {
                _Weights[i] = Convert.ToInt32( weights[i] );
            }
            _DistirbutionWidth = _Weights.Sum();
        }

        /// <summary>
        /// Changing values leaves the width alone, since the width depends only on the weights.
        /// </summary>
        public virtual void SetNewValues( string[] values )
        {
            if ( _Disposed )
                throw new IsDisposedException();
            _Values = new int[values.Length];
            for ( var i = 0; i < values.Length; i++ )
            {
                _Values[i] = Convert.ToInt32( values[i] );
            }
        }

        public virtual void SetNewValues(string value)
        {
            if ( _Disposed )
                throw new IsDisposedException();
            var values = value.Split( ',' );
            _Values = new int[values.Length];
            for ( var i = 0; i < values.Length; i++ )
            {
                _Values[i] = Convert.ToInt32( values[i] );
            }
        }

        /// <summary>
        /// This overload reads the private arrays of the given instance, so it needs a distribution
        /// that has not been disposed.
        /// </summary>
        public static bool CheckWeightValuesAreValid( Distribution dist )
        {
            if ( dist._Disposed )
                throw new IsDisposedException();
            return CheckWeightValuesAreValid( dist._Weights, dist._Values );
        }

        public static bool CheckWeightValuesAreValid( string weight, string value )
        {
            var weightSplit = weight.Split(',');
            var valueSplit = value.Split(',');
            return CheckWeightValuesAreValid( weightSplit, valueSplit );
        }

        /// <summary>
        /// Only the lengths are compared, so any two arrays of equal length pass whatever their
        /// contents.
        /// </summary>
        public static bool CheckWeightValuesAreValid( Array weight, Array value)
        {
            return weight.Length == value.Length;
        }

        /// <summary>
        /// Weights are replaced before values, so a parse failure in the values leaves the new
        /// weights paired with the old values.
        /// </summary>
        public virtual void SetNewOrderedOptions( string[] weights, string[] values )
        {
            SetNewWeights( weights );
            SetNewValues( values );
            _DistirbutionWidth = 0;
            foreach ( var weight in _Weights )
            {
                _DistirbutionWidth += weight;
            }
        }

        /// <summary>
        /// When obj is not a Distribution, otherDist is null, so the first comparison sets an int
        /// against null and returns false. Otherwise the lengths are checked first, then element by
        /// element in order.
        /// </summary>
        public override bool Equals( object obj )
        {
            var otherDist = obj as Distribution;
            if ( _Weights.Length != otherDist?._Weights.Length )
                return false;
            if ( _Values.Length != otherDist._Values.Length )
                return false;
            if ( _Weights.Where( ( t, i ) => t != otherDist._Weights[i] ).Any() )
                return false;
            if ( _Values.Where( ( t, i ) => t != otherDist._Values[i] ).Any() )
                return false;
            return true;

        }
        #endregion Ordered Options
    }
}
