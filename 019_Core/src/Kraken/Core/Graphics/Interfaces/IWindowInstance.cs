/*
 * Declares the window contract: event processing, target, window and view rectangles, scaling,
 * aspect-ratio locking, pause state and access to the window's render engine. It also returns the
 * request the window was created from.
 */
using OpenTK;

namespace Kraken.Core.Graphics.Interfaces
{
    public interface IWindowInstance
    {
        /// <summary>
        /// Dispose and IsDisposed are declared here directly, because the interface extends neither
        /// IDisposable.
        /// </summary>
        void Dispose();

        void SetContentAspectRatioLock(bool active);

        bool GetContentAspectRatioLock();

        Vector2 GetAspectRatioLock();

        void ProcessEvents();

        string GetLast60Frames();

        Rect GetTargetSize();

        void SetTargetSize(Rect rec);

        Rect GetWindowSize();

        void SetWindowSize(Rect rec);

        void RendererPaused(bool state);

        float GetViewHeight();

        float GetViewWidth();

        float GetWindowScaleX();

        float GetWindowScaleY();

        Vector2 GetViewOffset();

        void SetView(Rect rec);

        Rect GetView();
        
        bool IsDisposed();

        int GetID();

        void MoveWindow(Vector2 newPosition);

        IRenderEngine GetRenderEngine();

        bool PerformRender();

        GraphicsManager.WindowRequest GetInitialWindowRequest();

        bool IsPaused();

        void UpdateCanvasScaling();
    }
}
