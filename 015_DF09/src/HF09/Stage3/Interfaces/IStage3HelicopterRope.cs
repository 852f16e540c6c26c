/*
 * Contract for the stage 3 rope: tied to a parent anchor, holding an IStage3Statue, with rotation
 * limit, timing and length, and a read-only width.
 */
using Core.Interfaces.Core;
using Kraken.Core.Interfaces;
using Kraken.Core.Layout;

namespace HF09.Stage3.Interfaces {
    public interface IStage3HelicopterRope : IVisible, IResettable {
        Anchor ParentAnchor { get; set; }
        IStage3Statue Statue { get; set; }
        float MaxRotation { get; set; }
        float Rotation { get; set; }
        System.TimeSpan RotationTime { get; set; }
        float Length { get; set; }
        float Width { get; }
    }
}
