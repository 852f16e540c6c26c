/*
 * Fakes a window with a fixed 1920x1080 size and a scale of 1. Each instance gets a sequential id,
 * builds its own dummy RenderEngine in the constructor, and keeps the request it was created from.
 * Setters, moves and event processing do nothing, so sizes read back the same whatever is set.
 */
using Kraken.Core.Debugging;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Interfaces;

namespace Kraken.Core.Debugging.Dummy.Graphics
{
    class WindowInstance : IWindowInstance
    {
	    #region Constructor

	    static WindowInstance()
	    {
	    }

	    public WindowInstance(GraphicsManager.WindowRequest request)
	    {
		    // Ids come from a static counter shared by every instance, so the first window gets 0,
		    // the next 1, and so on; SystemMonitor prints them plus one.
		    _ID = _NextID++;

		    // The engine is given this window but keeps no reference to it.
		    _RenderEngine = new Graphics.RenderEngine(this);

		    _InitialWindowRequest = request;
	    }

	    #endregion

        #region Dispose

        public void Dispose()
        {
	        _Disposed = true;
        }
		#endregion

		#region Pointer locking

		public void SetContentAspectRatioLock(bool active)
		{
			
		}

		#endregion

		#region Methods

		public void ProcessEvents()
		{
			
		}

		public string GetLast60Frames()
		{
			// Null, so the FPS field that SystemMonitor formats for this window comes out empty.
			return null;
		}

		#region Getters
		public Rect GetTargetSize()
		{
			return new Rect(0, 0, 1920, 1080);
		}

		public void GetTargetSize(Rect rec)
		{
			
		}

		#endregion
		#region Setters

		public void RendererPaused(bool state)
		{
			
		}
		#endregion

		#endregion
		#region Accessors

		#region Getters

		public float GetViewHeight()
		{
			return 1080;
		}

		public float GetViewWidth()
		{
			return 1920;
		}

		public float GetWindowScaleX()
		{
			return 1f;
		}

		public float GetWindowScaleY()
		{
			return 1f;
		}

		public OpenTK.Vector2 GetViewOffset()
		{
			return _CanvasOffset;
		}

		public void SetView(Rect rec)
		{
			
		}

		public Rect GetView()
		{
			// Unlike GetTargetSize and GetWindowSize, this returns an empty 0x0 rect.
			return new Rect(0,0,0,0);
		}
		#endregion

		#region Setters

		#endregion

		#endregion
		#region Members

		#region Non-Static

		/// <summary>
		/// Never assigned, so GetViewOffset always returns the zero vector.
		/// </summary>
		private OpenTK.Vector2 _CanvasOffset;
		private bool _Disposed;
		private int _ID;

		private static int _NextID;
		private IRenderEngine _RenderEngine;
		private GraphicsManager.WindowRequest _InitialWindowRequest;
		#endregion

		#endregion



	    #region Getters

	    public bool IsDisposed()
	    {
		    return _Disposed;
	    }

	    public int GetID()
	    {
		    return _ID;
	    }

		#endregion

		#region Setters
		public void MoveWindow(OpenTK.Vector2 newPosition)
		{
			
		} 
		#endregion

		public IRenderEngine GetRenderEngine()
		{
			return _RenderEngine;
		}

		public bool PerformRender()
		{
			return true;
		}

		public GraphicsManager.WindowRequest GetInitialWindowRequest()
		{
			return _InitialWindowRequest;
		}
        
	    #region Pointer Lock

	    public bool IsPaused()
	    {
		    return false;
	    }

	    public bool GetContentAspectRatioLock()
	    {
		    return false;
	    }

	    public OpenTK.Vector2 GetAspectRatioLock()
	    {
		    return new OpenTK.Vector2(0,0);
	    }

		#endregion

		#region Setters

		public void SetTargetSize(Rect rec)
		{
			
		}

	    public virtual Rect GetWindowSize()
	    {
		    return new Rect(0f, 0f, 1920f, 1080f);
	    }

	    public virtual void SetWindowSize(Rect rec)
	    {
		    
	    }

	    public void UpdateCanvasScaling()
	    {
		    
	    } 

	    #endregion
    }
}
