/*
 * Contract for a named, disposable pair of shop doors that open and close, reporting each change
 * through callbacks.
 */
using System;
using Kraken.Core;
using Kraken.Core.Interfaces;

namespace HF04.Stage1.Interfaces
{
    public interface IShopDoors : INameable, Kraken.Core.Interfaces.IDisposable
    {
        Action OnOpen { get; set; }

        Action OnClose { get; set; }

        void Open();

        void Close();
    }
}
