/*
 * Named credit bonzo with transitions in and out; it notifies ICreditBonzoListener observers.
 */
using Core.Interfaces.Core;
using Kraken.Core.Interfaces;

namespace Core.Interfaces.Slots.UI
{
    public interface ICreditBonzo : INotifier<ICreditBonzoListener>, INameable
    {
        void TransitionIn();
        void TransitionOut();
    }
}
