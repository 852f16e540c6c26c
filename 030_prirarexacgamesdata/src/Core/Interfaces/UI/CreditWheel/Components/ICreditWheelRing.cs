/*
 * One ring of the credit wheel that can be rotated, coloured, faded and scaled. It takes its
 * segment data and an HSV shader and spins toward a target index.
 */
using System.Collections.Generic;
using Core.Data.Server.FreeCredit;
using Core.Interfaces.Core;
using Core.Interfaces.UI.Listeners;
using Kraken.Core.Graphics.Shaders;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Interfaces;

namespace Core.Interfaces.UI.CreditWheel.Components
{
    public interface ICreditWheelRing : IScalable, IDisposable, IRotatable, IVisible, IColourable, IAlphable,
        INotifier<IRingListener>
    {
        /// <summary>
        /// Velocity is writable. TargetRotation and TargetSet relate to the target given to
        /// SetTarget, and SpinDirection is an int.
        /// </summary>
        float Velocity { get; set; }
        float TargetRotation { get; }
        bool TargetSet { get; }
        int SpinDirection { get; }

        /// <summary>
        /// Exposes its segment animation and target segment sprite; OnDecelerate and OnRingLanded
        /// mark spin phases, and IRingListener is notified.
        /// </summary>
        ISegmentAnimation SegmentAnimation { get; }
        Sprite TargetSegment { get; }

        void SetData(List<WheelSegmentData> data);
        void ApplyShader(HsvShader shader);
        void StartSpin();
        void Reset();
        void SetTarget(int targetIndex);
        void OnRingLanded();
        void OnDecelerate();
    }
}
