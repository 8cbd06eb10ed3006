// Stand-in for the console SDK's model library: models open their files, and the calls that
// would draw them are accepted and draw nothing.
using System;
using System.IO;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;

namespace Sce.PlayStation.HighLevel.Model
{
	public enum BasicEnableMode { Lighting, Texture }

	public class BasicParameters
	{
		public void Enable(BasicEnableMode mode, bool status) { }
		public void SetProjectionMatrix(ref Matrix4 matrix) { }
		public void SetViewMatrix(ref Matrix4 matrix) { }
	}

	/// <summary>
	/// Shaders are compiled by the real SDK only, so the files are not read.
	/// </summary>
	public class BasicProgram : IDisposable
	{
		public BasicParameters Parameters = new BasicParameters();

		public BasicProgram(string vertexShaderFileName, string fragmentShaderFileName) { }
		public void Dispose() { }
	}

	public class BasicModel : IDisposable
	{
		public BasicModel(string fileName, int index)
		{
			File.ReadAllBytes(fileName);
		}

		public void SetWorldMatrix(ref Matrix4 world) { }
		public void Update() { }
		public void Draw(GraphicsContext graphics, BasicProgram program) { }
		public void Dispose() { }
	}
}
