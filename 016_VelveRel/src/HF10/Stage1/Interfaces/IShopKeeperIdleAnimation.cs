/*
 * A shopkeeper animation that also exposes its length in seconds.
 */
namespace HF10.Stage1.Interfaces
{
    using Kraken.Core.Interfaces;
    using System;

    public interface IShopKeeperIdleAnimation : IShopKeeperAnimation
    {
        Single DurationInSeconds { get; }

    }
}
