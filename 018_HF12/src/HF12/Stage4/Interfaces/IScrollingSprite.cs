/*
 * Contract for a scrolling sprite that can be switched on and put into fast mode.
 */
using System;
using Kraken.Core;
using Kraken.Core.Interfaces;

namespace HF12.Stage4.Interfaces
{
    public interface IScrollingSprite : INameable, Kraken.Core.Interfaces.IDisposable
    {
        void SetActive(bool active);
        void SetFastMode(bool active);
    }
}
