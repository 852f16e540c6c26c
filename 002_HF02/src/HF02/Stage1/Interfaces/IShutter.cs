/*
 * Declares the two operations a shutter must offer: open and close.
 */
namespace HF02.Stage1.Interfaces
{
	public interface IShutter
	{
		void Open();
		void Close();
	}
}
