/*
 * Keeps the live shaders in a locked list and does their GL work through whatever GL function set
 * the graphics manager holds at the time. When that set is null, IsSupported and Compile return
 * false and uniform lookups return -1. Bind compiles a shader the first time it is used for a
 * render engine and stores the linked program in the shader's ProgramIDs, keyed by that engine.
 * The SetVariable overloads find a uniform's location through a per-shader cache, make the program
 * current and upload the value. Each successful Compile empties that cache, so locations taken
 * from an earlier program are not reused.
 */
using System.Collections.Generic;
using System.Linq;
using Kraken.Core.Assets;
using Kraken.Core.ErrorManagement;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Interfaces;
using OpenTK;

namespace Kraken.Core.Graphics.Shaders
{
    /// <summary>
    /// Keeps the live shaders and does their GL work (compile, link, bind, uniforms) through the platform's GL functions.
    /// </summary>
    public static class ShaderManager
    {
        #region Members

        /// <summary>
        /// The shaders that exist now
        /// </summary>
        internal static readonly List<Shader> _ActiveShaders = new List<Shader>();

        /// <summary>
        /// Read on every access rather than stored, so it follows the graphics manager's current
        /// value, which may be null.
        /// </summary>
        private static IGLFunctions GL => GraphicsManager.GLFunctions;

        #endregion

        #region Init and Disposal

        public static void StaticInit()
        {
            // Only logs the result; use of shaders goes on even when support is false.
            Logger.LogDebug("Shader support: " + IsSupported());
        }

        public static void StaticDispose()
        {
            List<Shader> shaders;
            // The copy is taken under the lock and disposed outside it, so if a shader's Dispose
            // unregisters it, the changed list does not disturb the loop.
            lock (_ActiveShaders) shaders = _ActiveShaders.ToList();
            foreach (Shader shader in shaders) shader.Dispose();
        }

        #endregion

        #region Registration

        public static void RegisterShader(Shader shader)
        {
            // No duplicate check: adding a shader twice gives two entries, and each
            // UnRegisterShader call removes just one of them.
            lock (_ActiveShaders) _ActiveShaders.Add(shader);
        }

        public static void UnRegisterShader(Shader shader)
        {
            lock (_ActiveShaders) _ActiveShaders.Remove(shader);
        }

        /// <summary>
        /// The engine's stock shader: sprites without a custom shader are drawn with it, so setting it is setting none
        /// </summary>
        public static Shader GetStockShader()
        {
            return null;
        }

        #endregion

        #region Support

        /// <summary>
        /// The GLSL version line put before every shader source
        /// </summary>
        public static string GetShaderVersionString()
        {
            // Mobile modes get GLSL ES 1.00 and a default float precision, which ES fragment
            // shaders must declare; other modes get desktop GLSL 1.30 or 1.20.
            switch (GameCore.CurrentGameMode)
            {
                case GameCore.GameMode.ANDROID:
                case GameCore.GameMode.IOS:
                    return "#version 100\nprecision mediump float;\n";
                case GameCore.GameMode.SGI:
                    return "#version 130\n";
                default:
                    return "#version 120\n";
            }
        }

        /// <summary>
        /// Shaders are supported where the platform's GL reports a shading language
        /// </summary>
        public static bool IsSupported()
        {
            // A null GL, a null string or an empty version string all give false.
            return !string.IsNullOrEmpty(GL?.GetString(GLFunctionEnums.GLStringName.ShadingLanguageVersion));
        }

        #endregion

        #region Compile

        public static bool Compile(IRenderEngine engine, Shader shader)
        {
            if (GL == null) return false;
            // Both stages are compiled before either is checked, so a failed vertex stage still
            // logs any fragment errors as well.
            int vertex = CompileSource(GLFunctionEnums.GLShaderType.VertexShader, shader.InternalGetVertexSource());
            int fragment = CompileSource(GLFunctionEnums.GLShaderType.FragmentShader, shader.InternalGetFragmentSource());
            if (vertex == 0 || fragment == 0)
            {
                // The stage that did compile is deleted, so no shader object is left over after a
                // failed compile.
                if (vertex != 0) GL.DeleteShader(vertex);
                if (fragment != 0) GL.DeleteShader(fragment);
                return false;
            }
            int program = GL.CreateProgram();
            GL.AttachShader(program, vertex);
            GL.AttachShader(program, fragment);
            GL.LinkProgram(program);
            // Deleting attached shaders only flags them; GL frees them when the program they
            // belong to is deleted, so the link is unaffected.
            GL.DeleteShader(vertex);
            GL.DeleteShader(fragment);
            if (GL.GetProgramLinkStatus(program) == 0)
            {
                Logger.Log(Logger.LogType.ERROR, "Shader link failed for " + shader.GetType().Name + ": " + GL.GetProgramInfoLog(program));
                GL.DeleteProgram(program);
                return false;
            }
            // Stored per engine, so one shader can hold a separate program for each render engine.
            shader.ProgramIDs[engine] = program;
            // Cached locations belong to the previous program; clearing them makes
            // GetVariableLocation query the new one.
            shader.Variables.Clear();
            return true;
        }

        private static int CompileSource(GLFunctionEnums.GLShaderType type, string source)
        {
            int id = GL.CreateShader(type);
            GL.ShaderSource(id, source);
            GL.CompileShader(id);
            // GL never hands out shader name 0, so 0 is used as the failure value that Compile
            // tests for.
            if (GL.GetShaderCompileStatus(id) != 0) return id;
            Logger.Log(Logger.LogType.ERROR, "Shader compile failed (" + type + "): " + GL.GetShaderInfoLog(id));
            GL.DeleteShader(id);
            return 0;
        }

        public static void DeleteShader(IRenderEngine engine, Shader shader)
        {
            // Does nothing when no program is stored for this engine. The entry is removed even
            // when GL is null, so the stored ID is dropped either way.
            if (!shader.ProgramIDs.TryGetValue(engine, out int program)) return;
            shader.ProgramIDs.Remove(engine);
            if (program != 0) GL?.DeleteProgram(program);
        }

        #endregion

        #region Bind and Variables

        public static void Bind(IRenderEngine engine, Shader shader, bool triggerPreDraw)
        {
            // Compiles on the first bind. If compiling fails, the bind does nothing and PreDraw is
            // not called.
            if (!shader.IsCompiled(engine) && !Compile(engine, shader)) return;
            GL.UseProgram(shader.ProgramIDs[engine]);
            if (triggerPreDraw) shader.PreDraw(engine);
        }

        /// <summary>
        /// The location of a uniform in the shader's program for the engine, or -1 when it has none
        /// </summary>
        public static int GetVariableLocation(IRenderEngine engine, Shader shader, string name)
        {
            if (GL == null || !shader.IsCompiled(engine)) return -1;
            // Misses are cached too: a -1 from GL is stored, so an absent uniform is looked up
            // once per compile, not once per set.
            if (!shader.Variables.TryGetValue(name, out int location))
            {
                location = GL.GetUniformLocation(shader.ProgramIDs[engine], name);
                // The cache is keyed by uniform name only, not by engine, so every engine's
                // program shares one set of locations.
                shader.Variables[name] = location;
            }
            return location;
        }

        private static int Use(IRenderEngine engine, Shader shader, string name)
        {
            int location = GetVariableLocation(engine, shader, name);
            // glUniform writes to the program in use, so this program is made current first; it
            // stays bound after the set.
            if (location >= 0) GL.UseProgram(shader.ProgramIDs[engine]);
            return location;
        }

        public static void SetVariable(IRenderEngine engine, Shader shader, string name, float x)
        {
            int location = Use(engine, shader, name);
            // A negative location (no such uniform, not compiled, or no GL) makes each setter a
            // no-op.
            if (location >= 0) GL.Uniform1(location, x);
        }

        public static void SetVariable(IRenderEngine engine, Shader shader, string name, float x, float y)
        {
            int location = Use(engine, shader, name);
            if (location >= 0) GL.Uniform2(location, x, y);
        }

        public static void SetVariable(IRenderEngine engine, Shader shader, string name, float x, float y, float z)
        {
            int location = Use(engine, shader, name);
            if (location >= 0) GL.Uniform3(location, x, y, z);
        }

        public static void SetVariable(IRenderEngine engine, Shader shader, string name, float x, float y, float z, float w)
        {
            int location = Use(engine, shader, name);
            if (location >= 0) GL.Uniform4(location, x, y, z, w);
        }

        public static void SetVariable(IRenderEngine engine, Shader shader, string name, Matrix4 matrix)
        {
            int location = Use(engine, shader, name);
            if (location >= 0) GL.UniformMatrix4(location, ref matrix);
        }

        /// <summary>
        /// Binds the texture's source to the texture unit and points the sampler at that unit
        /// </summary>
        public static void SetVariable(IRenderEngine engine, Shader shader, string name, Texture texture, int textureUnit)
        {
            int location = Use(engine, shader, name);
            // A null texture leaves both the texture unit and the sampler unchanged.
            if (location < 0 || texture == null) return;
            engine.PrepareTexture(texture.SourceTextureID, textureUnit);
            // Samplers take a unit index, not a texture ID; for example, unit 1 makes the sampler
            // read whatever PrepareTexture bound to unit 1.
            GL.Uniform1(location, textureUnit);
        }

        #endregion
    }
}
