using System;
using System.Collections.Generic;
using System.Linq;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Interfaces;
using Kraken.Core.Interfaces;
using OpenTK;

namespace Kraken.Core.Graphics.Shaders
{
    /// <summary>
    /// The base class for the shaders.
    /// </summary>
    public abstract class Shader : Object, IUpdateable
    {
        /// <summary>
        /// Subclasses write these placeholders in their GLSL. They are replaced with the storage
        /// qualifier for the current game mode, and any occurrence is replaced, including inside
        /// GLSL comments.
        /// </summary>
        private const string HASH_IN = "hash_in";
        private const string HASH_OUT = "hash_out";

        /// <summary>
        /// Enumerates the types of Shader.
        /// </summary>
        public enum Type
        {
            /// <summary>
            /// A vertex shader.
            /// </summary>
            VERTEX = 1,
            /// <summary>
            /// A fragment shader.
            /// </summary>
            FRAGMENT = 2
        }

        /// <summary>
        /// Map of the shader's shared variables: name -> location.
        /// </summary>
        internal Dictionary<string, int> Variables { get; set; } = new Dictionary<string, int>();

        /// <summary>
        /// Map of the shader's engine and it's program IDs
        /// </summary>
        internal Dictionary<IRenderEngine, int> ProgramIDs { get; } = new Dictionary<IRenderEngine, int>();

        /// <summary>
        /// Registration runs before any derived constructor body, so derived fields are still
        /// unassigned at that point. Dispose undoes both registrations.
        /// </summary>
        protected Shader()
        {
            UpdateService.RegisterUpdateableObject(this);
            ShaderManager.RegisterShader(this);
        }

        /// <summary>
        /// The update method, shader should not update
        /// </summary>
        /// <param name="timeSinceUpdate">The time since last update</param>
        public abstract void Update(TimeSpan timeSinceUpdate);

        /// <summary>
        /// Implemented by derived classes to set their shader variables before drawing.
        /// </summary>
        /// <param name="engine">The render engine that is about to draw</param>
        public abstract void PreDraw(IRenderEngine engine);

        /// <summary>
        /// Always true; shaders have no condition that pauses updating.
        /// </summary>
        public virtual bool CanUpdate()
        {
            return true;
        }

        /// <summary>
        /// Implemented by derived classes for retrieving the vertex source code used when compiling.
        /// </summary>
        /// <returns>The source code.</returns>
        protected abstract string GetVertexSource();

        /// <summary>
        /// Internally used to get the vertex source with the version included
        /// </summary>
        /// <returns>A string containing the full vertex shader source including glsl version</returns>
        internal string InternalGetVertexSource()
        {
            // The version string goes first because GLSL requires the version directive before
            // anything else. Placeholders are replaced after the concatenation, so they are
            // resolved across the whole text.
            return (ShaderManager.GetShaderVersionString() + GetVertexSource()).Replace(HASH_IN, this.HashInString()).Replace(HASH_OUT, this.HashOutString());
                
        }

        /// <summary>
        /// Used to get the fragment shader source
        /// </summary>
        /// <returns> A string containing the full shader source including glsl version</returns>
        internal string InternalGetFragmentSource()
        {
            // Same assembly as the vertex source: version, then the subclass source with
            // placeholders resolved.
            return (ShaderManager.GetShaderVersionString() + GetFragmentSource()).Replace(HASH_IN, this.HashInString()).Replace(HASH_OUT, this.HashOutString());
        }

        /// <summary>
        /// Implemented by derived classes for retrieving the fragment source code used when compiling.
        /// </summary>
        /// <returns></returns>
        protected abstract string GetFragmentSource();

        /// <summary>
        /// This is used to compile the shader
        /// </summary>
        /// <param name="engine">The render engine to compile for</param>
        /// <returns>True of successful compilation otherwise false</returns>
        internal bool Compile(IRenderEngine engine)
        {
            return ShaderManager.Compile(engine, this);
        }

        /// <summary>
        /// Returns if the shader has a compiled engine for the specified rendering engine.
        /// </summary>
        /// <param name="engine">The rendering engine.</param>
        /// <returns>True if it has engine, false otherwise.</returns>
        internal bool IsCompiled(IRenderEngine engine)
        {
            // A missing engine and a program ID of 0 both mean "not compiled", since OpenGL never
            // uses 0 as a valid program object.
            if (!ProgramIDs.ContainsKey(engine))
                return false;

            return ProgramIDs[engine] != 0;
        }

        /// <summary>
        /// Performs the shader program variable lookup.
        /// </summary>
        /// <param name="engine">The engine to perform the lookup for</param>
        /// <param name="name">The name of the variable to lookup.</param>
        /// <returns>The location of the variable</returns>
        protected int GetVariableLocation(IRenderEngine engine, string name)
        {
            return ShaderManager.GetVariableLocation(engine, this, name);
        }

        /// <summary>
        /// Sets a float in the given program's shader variable to the given value.
        /// </summary>
        /// <param name="name">The name of the uniform variable.</param>
        /// <param name="x">The value to set the variable to.</param>
        public void SetVariable(string name, float x)
        {
            // Applies the value to every engine with an entry in ProgramIDs. If no engine has one
            // yet, the call does nothing.
            foreach (IRenderEngine re in ProgramIDs.Keys)
            {
                ShaderManager.SetVariable(re, this, name, x);
            }         
        }

        /// <summary>
        /// Sets a float2 in the given program's shader variable to the given value.
        /// </summary>
        /// <param name="name">The name of the uniform variable.</param>
        /// <param name="x">The x component of the value to set the variable to.</param>
        /// <param name="y">The y component of the value to set the variable to.</param>
        public void SetVariable(string name, float x, float y)
        {
            foreach (IRenderEngine re in ProgramIDs.Keys)
            {
                ShaderManager.SetVariable(re, this, name, x, y);
            }         
        }

        /// <summary>
        /// Sets a float3 in the given program's shader variable to the given value.
        /// </summary>
        /// <param name="name">The name of the uniform variable.</param>
        /// <param name="x">The x component of the value to set the variable to.</param>
        /// <param name="y">The y component of the value to set the variable to.</param>
        /// <param name="z">The z component of the value to set the variable to.</param>
        public void SetVariable(string name, float x, float y, float z)
        {
            foreach (IRenderEngine re in ProgramIDs.Keys)
            {
                ShaderManager.SetVariable(re, this, name, x, y, z);
            }         
        }

        /// <summary>
        /// Sets a float4 in the given program's shader variable to the given value.
        /// </summary>
        /// <param name="name">The name of the uniform variable.</param>
        /// <param name="x">The x component of the value to set the variable to.</param>
        /// <param name="y">The y component of the value to set the variable to.</param>
        /// <param name="z">The z component of the value to set the variable to.</param>
        /// <param name="w">The w component of the value to set the variable to.</param>
        public void SetVariable(string name, float x, float y, float z, float w)
        {
            foreach (IRenderEngine re in ProgramIDs.Keys)
            {
                ShaderManager.SetVariable(re, this, name, x, y, z, w);
            }   
        }

        /// <summary>
        /// Sets a matrix4 value to the specified variable
        /// </summary>
        /// <param name="name">The name of the variable</param>
        /// <param name="matrix">The matrix to us a the variable</param>
        public void SetVariable(string name, Matrix4 matrix)
        {
            foreach (IRenderEngine re in ProgramIDs.Keys)
            {
                ShaderManager.SetVariable(re, this, name, matrix);
            }
        }

        /// <summary>
        /// Sets a matrix4 value to the specified variable using the given render engine
        /// </summary>
        /// <param name="re">The engine to use</param>
        /// <param name="name">The name of the variable</param>
        /// <param name="matrix">The matrix to us a the variable</param>
        public void SetVariable(IRenderEngine re, string name, Matrix4 matrix)
        {
            // Targets only the given engine, unlike the overload above that loops over all
            // engines.
            ShaderManager.SetVariable(re, this, name, matrix);
        }

        /// <summary>
        /// Sets a float2 in the given program's shader variable to the given value.
        /// </summary>
        /// <param name="name">The name of the uniform variable.</param>
        /// <param name="vector">An opentk vector2 containing 2 floats the values to use.</param>
        public void SetVariable(string name, Vector2 vector)
        {
            SetVariable(name, vector.X, vector.Y);
        }


        /// <summary>
        /// Sets a float3 in the given program's shader variable to the given value.
        /// </summary>
        /// <param name="name">The name of the uniform variable.</param>
        /// <param name="vector">An opentk vector3 containing 3 floats the values to use.</param>
        public void SetVariable(string name, Vector3 vector)
        {
            SetVariable(name, vector.X, vector.Y, vector.Z);
        }

        /// <summary>
        /// Sets a float4 in the given program's shader variable to the given value.
        /// </summary>
        /// <param name="name">The name of the uniform variable.</param>
        /// <param name="vector">An opentk vector4 containing 4 floats the values to use.</param>
        public void SetVariable(string name, Vector4 vector)
        {
            SetVariable(name,vector.X,vector.Y,vector.Z,vector.W);
        }

        /// <summary>
        /// Sets a float4 in the given program's shader variable to the given value.
        /// </summary>
        /// <param name="name">The name of the uniform variable.</param>
        /// <param name="color">An engine Colour with the RGBA values to use.</param>
        public void SetVariable(string name, Colour color)
        {
            // Colour channels are divided by 255 to reach the 0..1 range GLSL expects, so 128
            // becomes about 0.502.
            SetVariable(name,color.R/255f,color.G/255f,color.B/255f,color.A/255f);
        }

        /// <summary>
        /// Enables use of any engine shader containing the program Id with the given gl manager engine
        /// </summary>
        /// <param name="engine">The engine to use for this bind</param>
        /// <param name="triggerPreDraw">True if PreDraw must be called otherwise false</param>
        public void Bind(IRenderEngine engine, bool triggerPreDraw = false)
        {
            ShaderManager.Bind(engine, this, triggerPreDraw);
        }

        /// <summary>
        /// The key list is copied first so that entries can change during deletion without breaking
        /// enumeration.
        /// </summary>
        public override void Dispose()
        {
            _Disposed = true;
            ShaderManager.UnRegisterShader(this);
            UpdateService.UnRegisterUpdateableObject(this);
            foreach (var engine in ProgramIDs.Keys.ToList())
            {
                ShaderManager.DeleteShader(engine,this);
            }
        }

        public string HashInString()
        {
            // SGI mode uses "varying in"; every other mode uses plain "varying".
            if (GameCore.CurrentGameMode == GameCore.GameMode.SGI)
            {
                return "varying in";
            }
            return "varying";
        }

        public string HashOutString()
        {
            // SGI mode uses "varying out"; every other mode uses plain "varying".
            if (GameCore.CurrentGameMode == GameCore.GameMode.SGI)
            {
                return "varying out";
            }
            return "varying";
        }

        /// <summary>
        /// Checks if shaders are supported on the hardware using the shader manager
        /// </summary>
        /// <returns>
        /// True if supported otherwise false
        /// </returns>
        public static bool IsSupported()
        {
            return ShaderManager.IsSupported();
        }
    }
}
