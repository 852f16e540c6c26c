/*
 * Contract for the stage 1 rope that holds an IStage1Statue, with settable rotation limit,
 * rotation timing and length, and swinging toggled by Swing.
 */
using Core.Interfaces.Core;
using Kraken.Core.Interfaces;

namespace HF09.Stage1.Interfaces {
    public interface IStage1HelicopterRope : IVisible, IResettable {
        IStage1Statue Statue { get; set; }
        float MaxRotation { get; set; }
        float Rotation { get; set; }
        System.TimeSpan RotationTime { get; set; }
        float Length { get; set; }

        void Swing(bool active);
    }
}
