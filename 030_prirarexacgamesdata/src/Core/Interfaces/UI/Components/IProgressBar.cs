/*
 * Named, disposable bar with a float Progress that can be read and written.
 */
using Kraken.Core.Interfaces;

namespace Core.Interfaces.UI.Components
{
    public interface IProgressBar : INameable, IDisposable
    {
        float Progress { get; set; }
    }
}
