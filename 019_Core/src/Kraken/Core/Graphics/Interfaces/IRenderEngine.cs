/*
 * Declares the render engine contract: vsync, view offset, clear colour, context switching,
 * rendering sprites from a linked list, texture preparation and unloading, and matrix
 * recalculation. Disposal comes from the Kraken IDisposable.
 */
using System.Collections.Generic;
using Kraken.Core.Interfaces;

namespace Kraken.Core.Graphics.Interfaces
{
    public interface IRenderEngine : IDisposable
    {
        void SetVsync(bool state);

        bool IsVsync();

        void SetOffset(float x, float y);

        void SetViewportDirty();

        void SetClearColour(Colour newColour);

        bool MakeCurrent();

        void MakeNotCurrent();

        void Render(LinkedList<Sprites.Sprite> spritesToBeRendered);

        void PrepareTexture(int id, int textureUnit = 0);

        void UnloadSourceTexture(int id);

        void PauseUnloadTextures();

        void CalculateProjectionMatrix();

        void CalculateViewMatrix();

        /// <summary>
        /// The context is typed as object, so each implementation decides what it accepts.
        /// </summary>
        void SetGraphicsContext(IWindowInstance parentWindow,object context);

        void SetContextConfigDirty();

        int GetAssignedTextureMemory();
    }
}
