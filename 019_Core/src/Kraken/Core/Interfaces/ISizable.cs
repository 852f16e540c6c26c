/*
 * Adds width and height to a layout-updateable object, which inherits no Dispose method.
 */
namespace Kraken.Core.Interfaces
{
    public interface ISizable : ILayoutUpdateable
    {
        float Width { set; get; }
        float Height { set; get; }
    }
}
