/*
 * Disposable object whose visibility can be set either through Visible or through Show and Hide.
 */
namespace Kraken.Core.Interfaces
{
    public interface IVisible : IDisposable
    {
        void Show();

        void Hide();

        bool Visible { set; get; }
    }
}
