/*
 * Scale is set-only, while ScaleX and ScaleY can each be read and written separately.
 */
namespace Kraken.Core.Interfaces
{
    public interface IScalable : IDisposable
    {
        float Scale { set; }

        float ScaleX { set; get; }

        float ScaleY { set; get; }
    }
}
