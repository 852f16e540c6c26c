/*
 * Contract for the stage 3 plinth: its top position, a dust effect, and glow that can be made red.
 */
using Core.Interfaces.Core;
using Kraken.Core.Interfaces;
using OpenTK;

namespace HF09.Stage3.Interfaces {
    public interface IStage3Plinth : IResettable, IVisible {
        Vector2 TopPosition { get; }

        void ShowDust();
        void SetGlow(bool active, bool makeRed);
    }
}
