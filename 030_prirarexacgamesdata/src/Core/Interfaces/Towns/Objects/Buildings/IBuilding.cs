/*
 * Town building contract: enableable, named and disposable, notifying IBuildingListener, and
 * exposing an id plus a door position and door offset as OpenTK vectors.
 */
using Core.Interfaces.Core;
using Core.Interfaces.Core.Input;
using Kraken.Core.Interfaces;
using OpenTK;

namespace Core.Interfaces.Towns.Objects.Buildings
{
    public interface IBuilding : IEnable, INameable, IDisposable, INotifier<IBuildingListener>
    {
        Vector2 DoorPosition { get; }
        Vector2 DoorOffset { get; }
        string Id { get; }
    }
}
