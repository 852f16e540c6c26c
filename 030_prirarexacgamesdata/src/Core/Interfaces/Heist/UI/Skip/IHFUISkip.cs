using Core.Interfaces.Core;

namespace Core.Interfaces.Heist.UI.Skip
{
    /// <summary>
    /// The heist HUD's skip button, which tells its listeners when a tutorial is skipped
    /// </summary>
    public interface IHFUISkip : IHFUIComponent, INotifier<IHFUISkipListener>
    {
    }
}
