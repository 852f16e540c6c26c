using Kraken.Core.Graphics.Interfaces;
using OpenTK;

namespace Kraken.Android
{
	/// <summary>
	/// The GL calls of the engine when no GL is behind it (the engine runs headless): it answers like a GL
	/// without shader support, so the engine draws no shaders: no strings, no shaders or programs made,
	/// nothing compiled or linked, no variables
	/// </summary>
	internal sealed class HeadlessGLFunctions : IGLFunctions
	{
		private const string NO_SHADERS = "No shader support: no GL is behind the headless engine";

		public string GetString(GLFunctionEnums.GLStringName name)
		{
			return null;
		}

		#region Programs and Shaders

		public int CreateProgram()
		{
			return 0;
		}

		public int CreateShader(GLFunctionEnums.GLShaderType shaderType)
		{
			return 0;
		}

		public void ShaderSource(int shaderID, string shaderSource)
		{
		}

		public void CompileShader(int shaderID)
		{
		}

		public int GetShaderCompileStatus(int shaderID)
		{
			return 0;
		}

		public string GetShaderInfoLog(int shaderID)
		{
			return NO_SHADERS;
		}

		public void AttachShader(int programID, int shaderID)
		{
		}

		public void LinkProgram(int programID)
		{
		}

		public int GetProgramLinkStatus(int programID)
		{
			return 0;
		}

		public string GetProgramInfoLog(int programID)
		{
			return NO_SHADERS;
		}

		public void UseProgram(int programID)
		{
		}

		public void DeleteShader(int shaderID)
		{
		}

		public void DeleteProgram(int programID)
		{
		}

		#endregion

		#region Variables

		public int GetUniformLocation(int id, string name)
		{
			return -1;
		}

		public int GetAttributeLocation(int id, string name)
		{
			return -1;
		}

		public void Uniform1(int location, int value)
		{
		}

		public void Uniform1(int location, float value)
		{
		}

		public void Uniform2(int location, float value1, float value2)
		{
		}

		public void Uniform3(int location, float value1, float value2, float value3)
		{
		}

		public void Uniform4(int location, float value1, float value2, float value3, float value4)
		{
		}

		public void UniformMatrix4(int location, ref Matrix4 value)
		{
		}

		#endregion
	}
}
