/*
 * Contract for a named, disposable, visible shopkeeper animation with a key, start and stop
 * control, and a completion callback.
 */
namespace HF10.Stage1.Interfaces
{
    using Kraken.Core.Interfaces;
    using System;

    public interface IShopKeeperAnimation : INameable, Kraken.Core.Interfaces.IDisposable, IVisible
    {
        string Key { get; }

        Action CompleteAction { get; set; }
        void Play();
        void Stop();
    }
}
