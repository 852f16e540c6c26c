/*
 * Contract for the stage 3 statue with rotation, offset, idle and glow toggles (glow optionally
 * red), plus Miss and Place reactions.
 */
using Core.Interfaces.Core;
using Kraken.Core.Interfaces;
using OpenTK;

namespace HF09.Stage3.Interfaces {
    public interface IStage3Statue : IVisible, IResettable {
        float Rotation { get; set; }
        Vector2 Offset { get; set; }

        void SetIdle(bool active);
        void SetGlow(bool active, bool makeRed);
        void Miss();
        void Place();
    }
}
