/*
 * Contract for the stage 2 statue with anchor, offset, idle and glow; unlike the stage 1 statue,
 * it is neither resettable nor given a hit reaction.
 */
using Core.Interfaces.Core;
using HF09.Stage1.Interfaces;
using Kraken.Core.Interfaces;
using Kraken.Core.Layout;
using OpenTK;
using IVisible = Kraken.Core.Interfaces.IVisible;

namespace HF09.Stage2.Interfaces {
    public interface IStage2Statue : Kraken.Core.Interfaces.IVisible {
        Anchor Anchor { get; set; }
        Vector2 Offset { get; set; }
        void SetIdle(bool active);
        void SetGlow(bool active);
    }
}
