/*
 * Defines the contract for smashable doors, plus the callbacks they raise on each hit, when
 * smashed through, and when they finish opening.
 */
namespace HF07.Stage1.Interfaces {
    using Core.Interfaces.Core;

    public interface ISmashDoors : IResettable, IStagable, Kraken.Core.Interfaces.IVisible, INotifier<ISmashDoorsListener> {

        bool Opened { get; }

        bool Active { get; set; }

        void Start();

        void OpenDoors(bool skip = false);
    }
    public interface ISmashDoorsListener {
        void OnDoorHit(OpenTK.Vector2 position);

        void OnDoorsSmashed(ISmashDoors doors);

        void OnDoorsOpened(ISmashDoors doors);
    }
}
