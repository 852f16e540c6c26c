/*
 * Contract for a hittable, staged, resettable coin pile that can be activated, skipped and
 * observed by listeners.
 */
using Kraken.Core.Interfaces;
using Core.Interfaces.Core;
using Core.Interfaces.Interaction;

namespace HeistCore.Interfaces.CoinPile
{
    public interface ICoinPile : IResettable, IHitbox, IStagable, INameable, IDisposable, IVisible, Core.Interfaces.Core.INotifier<ICoinPileListener>
    {
        void SetActive(bool active);

        void Skip();
    }
}
