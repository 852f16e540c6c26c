/*
 * Called when a countup finishes; ICreditComponent and the winnings box both notify it.
 */
namespace Core.Interfaces.UI.Listeners
{
    public interface ICreditCountupListener
    {
        void OnCountupComplete();
    }
}
