using System.Collections.Generic;
using Kraken.Core.Debugging;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Interfaces;
using Kraken.Core.Graphics.Sprites;

namespace Kraken.Core.Debugging.Dummy.Graphics
{
    class RenderEngine : IRenderEngine
    {
	    #region Constructor

	    /// <summary>
	    /// Neither the parent window nor the context is stored; WindowInstance passes itself here
	    /// when it is built.
	    /// </summary>
	    internal RenderEngine(IWindowInstance parentWindow, object context = null)
	    {
		    
	    }

	    #endregion


        #region Setters

        public void SetVsync(bool state)
        {
	       
        }

        public bool IsVsync()
        {
	        return false;
        }

	    public void SetOffset(float x, float y)
	    {
		    
	    }

		public void SetViewportDirty()
        {
            
        }

        public void SetClearColour(Colour newColour)
        {
	       
        }

		#endregion

		#region Context

		/// <summary>
		/// Reports success without touching any context, so callers proceed as if the context had
		/// been made current.
		/// </summary>
		public bool MakeCurrent()
		{
			return true;
		}

		public void MakeNotCurrent()
		{
			
		}

		#endregion

        #region Rendering

        public void Render(LinkedList<Sprite> spritesToBeRendered)
        {
        }

        #endregion

        #region Texture Loading

        public void PrepareTexture(int id, int textureUnit = 0)
        {
            
        }

        public void UnloadSourceTexture(int id)
        {
           
        }

        public void PauseUnloadTextures()
        {
            
        }

		#endregion

		#region Matrix Calculations

		public void CalculateProjectionMatrix()
		{
			
		}

		public void CalculateViewMatrix()
		{
			
		}

		#endregion

        #region Context modifications

	    public void SetGraphicsContext(IWindowInstance parentWindow, object context)
	    {
		    
	    }

	    public void SetContextConfigDirty()
	    {
		    
	    }

		#endregion

		#region Texture allocation status
		/// <summary>
		/// Always 0, which SystemMonitor turns into a texture memory reading of 000.00MB.
		/// </summary>
		public int GetAssignedTextureMemory()
		{
			return 0;
		}

        #endregion



        #region Member Variables

	    private bool _IsDisposed;

        #endregion

        #region Dispose

        public void Dispose()
        {
	        _IsDisposed = true;
        }

        public bool IsDisposed()
        {
	        return _IsDisposed;
        }

        #endregion
    }
}
