/*
 * Building variant that also takes a cost and a star rating, both as longs, and restates
 * IBuilding's base interfaces.
 */
using Core.Interfaces.Core.Input;
using Kraken.Core.Interfaces;

namespace Core.Interfaces.Towns.Objects.Buildings
{
    public interface IHeistBuilding : IBuilding, IEnable, INameable, IDisposable
    {
        void SetCost(long cost);
        void SetStarRating(long stars);
    }
}
