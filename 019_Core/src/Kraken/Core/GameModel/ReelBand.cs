/*
 * Wraps a reel's symbol characters in one array, which is shared with the caller that passed it in
 * and with any reader of the char[] conversion.
 */
using System;

namespace Kraken.Core.GameModel
{
	public class ReelBand
	{
	    private char[] _Array;

	    public ReelBand(char[] array)
	    {
	        _Array = array;
	    }

	    public int Length => _Array.Length;

	    public char this[int key]
	    {
	        get { return _Array[key]; }
	        set { _Array[key] = value; }
	    }

	    public static explicit operator ReelBand(char[] array)
	    {
	        return new ReelBand(array);
	    }

	    public static explicit operator char[](ReelBand band)
	    {
	        return band._Array;
	    }

        public override string ToString()
        {
            return new string(_Array);
        }

        public void Change(char[] newBand)
        {
            _Array = newBand;
        }

	    public ReelBand Copy()
	    {
            char[] newBand = new char[Length];
            _Array.CopyTo(newBand, 0);

	        // Copies the characters and then creates the same runtime type, so a subclass needs a
	        // constructor that takes a char[].
	        return (ReelBand) Activator.CreateInstance(GetType(), newBand);
	    }
	}
}
