/*
 * Contract for the stage 2 rope, matching the stage 1 rope but holding an IStage2Statue: rotation
 * limit, timing, length and Swing.
 */
using Core.Interfaces.Core;
using Kraken.Core.Interfaces;

namespace HF09.Stage2.Interfaces {
    public interface IStage2HelicopterRope : IVisible, IResettable {
        IStage2Statue Statue { get; set; }
        float MaxRotation { get; set; }
        float Rotation { get; set; }
        System.TimeSpan RotationTime { get; set; }
        float Length { get; set; }

        void Swing(bool active);
    }
}
