/*
 * Enableable, named, disposable character that receives an IRobber through SetRobber.
 */
using Core.Interfaces.Core.Input;
using Kraken.Core.Interfaces;

namespace Core.Interfaces.Towns.Objects.Characters
{
    public interface IBonzo : IEnable, INameable, IDisposable
    {
        void SetRobber(IRobber robber);
    }
}
