/*
 * Puts a set of OpenGL calls behind an interface: strings, uniform and attribute lookup, uniform
 * setters, and the shader and program lifecycle. In OpenGL order, a program is built by creating,
 * sourcing and compiling shaders, attaching them and linking, then checking status and info logs.
 */
using System;
using OpenTK;

namespace Kraken.Core.Graphics.Interfaces
{
    public static class GLFunctionEnums
    {
        /// <summary>
        /// Enum values equal the OpenGL constants of the same names, so a cast can hand them
        /// straight to the GL API.
        /// </summary>
        public enum GLShaderType
        {
            FragmentShader = 0x8B30,
            VertexShader = 0x8B31
        }

        public enum GLStringName
        {
            Vendor = 0x1F00,
            Renderer = 0x1F01,
            Version = 0x1F02,
            Extensions = 0x1F03,
            ShadingLanguageVersion = 0x8B8C
        }
    }

    public interface IGLFunctions
    {
        string GetString(GLFunctionEnums.GLStringName name);

        int GetUniformLocation(int id, string name);

        int GetAttributeLocation(int id, string name);

        void UseProgram(int programID);

        void Uniform1(int location, int value);

        void Uniform1(int location, float value);

        void Uniform2(int location, float value1, float value2);

        void Uniform3(int location, float value1, float value2, float value3);

        void Uniform4(int location, float value1, float value2, float value3, float value4);

        void UniformMatrix4(int location, ref Matrix4 value);

        void DeleteProgram(int programID);

        int CreateProgram();

        int CreateShader(GLFunctionEnums.GLShaderType shaderType);

        void ShaderSource(int shaderID, string shaderSource);

        void DeleteShader(int shaderID);

        void CompileShader(int shaderID);

        string GetShaderInfoLog(int shaderID);

        /// <summary>
        /// The status getters return an int rather than a bool, because OpenGL reports compile and
        /// link status as an integer flag.
        /// </summary>
        int GetShaderCompileStatus(int shaderID);

        void AttachShader(int programID, int shaderID);

        void LinkProgram(int programID);

        string GetProgramInfoLog(int programID);

        int GetProgramLinkStatus(int programID);
    }
}
