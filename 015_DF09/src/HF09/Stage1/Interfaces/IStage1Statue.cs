/*
 * Contract for the stage 1 statue: anchored with an offset, with idle and glow toggles and a
 * StatueHit reaction.
 */
using Core.Interfaces.Core;
using Kraken.Core.Interfaces;
using Kraken.Core.Layout;
using OpenTK;

namespace HF09.Stage1.Interfaces {
    public interface IStage1Statue : IVisible, IResettable {
        Anchor Anchor { get; set; }
        Vector2 Offset { get; set; }
        void SetIdle(bool active);
        void SetGlow(bool active);
        void StatueHit();
    }
}
