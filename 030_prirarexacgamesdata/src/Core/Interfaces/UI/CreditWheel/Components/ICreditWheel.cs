/*
 * Credit wheel made of rings. SetData takes nested segment data, SetTargetSegments takes target
 * segment indices, and StartSpin starts the spin.
 */
using System.Collections.Generic;
using Core.Data.Server.FreeCredit;
using Core.Interfaces.Core;
using Core.Interfaces.UI.Listeners;
using Kraken.Core.Interfaces;
using Kraken.Core.Layout;

namespace Core.Interfaces.UI.CreditWheel.Components
{
    public interface ICreditWheel : IScalable, IDisposable, INotifier<IWheelListener>
    {
        /// <summary>
        /// Wheel listeners hear segment changes and completion; the wheel can also be activated,
        /// reset and scaled, and exposes its parent anchor.
        /// </summary>
        Anchor ParentAnchor { get; }
        List<ICreditWheelRing> Rings { get; }

        void StartSpin();
        void SetTargetSegments(List<int> targetSegments);
        void SetData(List<List<WheelSegmentData>> data);
        void SetActive(bool toActive);
        void Reset();
    }
}
