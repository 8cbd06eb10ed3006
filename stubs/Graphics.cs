// Stand-in for the console SDK's graphics: a 960x544 screen whose calls are accepted and draw
// nothing; Texture2D reads its size from the PNG header.
using System;
using System.IO;
using Sce.PlayStation.Core.Imaging;

namespace Sce.PlayStation.Core.Imaging
{
	public struct ImageRect
	{
		public int X;
		public int Y;
		public int Width;
		public int Height;

		public ImageRect(int x, int y, int width, int height)
		{
			X = x;
			Y = y;
			Width = width;
			Height = height;
		}
	}
}

namespace Sce.PlayStation.Core.Graphics
{
	public enum EnableMode { Blend, CullFace, DepthTest, Dither, PolygonOffsetFill, ScissorTest, StencilTest }
	public enum CullFaceMode { Back }
	public enum CullFaceDirection { Ccw }
	public enum DepthFuncMode { LEqual }
	public enum BlendFuncMode { Add }
	public enum BlendFuncFactor { One, SrcAlpha, OneMinusSrcAlpha }
	public enum DrawMode { TriangleStrip }
	public enum VertexFormat { Float2, Float4 }

	public class FrameBuffer
	{
		public ImageRect Rectangle = new ImageRect(0, 0, 960, 544);
	}

	public class GraphicsContext
	{
		public FrameBuffer Screen = new FrameBuffer();

		public void SetViewport(ImageRect rect) { }
		public void SetClearColor(float r, float g, float b, float a) { }
		public void Clear() { }
		public void SwapBuffers() { }
		public void Enable(EnableMode mode) { }
		public void Disable(EnableMode mode) { }
		public void SetCullFace(CullFaceMode mode, CullFaceDirection direction) { }
		public void SetDepthFunc(DepthFuncMode mode, bool write) { }
		public void SetBlendFunc(BlendFuncMode mode, BlendFuncFactor source, BlendFuncFactor destination) { }
		public void SetShaderProgram(ShaderProgram program) { }
		public void SetVertexBuffer(int index, VertexBuffer buffer) { }
		public void SetTexture(int index, Texture2D texture) { }
		public void DrawArrays(DrawMode mode, int first, int count) { }
	}

	/// <summary>
	/// Shaders are compiled by the real SDK only, so the file is not read.
	/// </summary>
	public class ShaderProgram : IDisposable
	{
		public ShaderProgram(string fileName) { }
		public void SetUniformBinding(int index, string name) { }
		public void SetUniformValue(int index, ref Vector2 value) { }
		public void SetUniformValue(int index, ref Vector4 value) { }
		public void SetUniformValue(int index, ref Matrix4 value) { }
		public void Dispose() { }
	}

	public class VertexBuffer : IDisposable
	{
		public VertexBuffer(int vertexCount, int indexCount, params VertexFormat[] formats) { }
		public void SetVertices(int stream, float[] vertices) { }
		public void SetIndices(ushort[] indices) { }
		public void Dispose() { }
	}

	public class Texture2D : IDisposable
	{
		public readonly int Width;
		public readonly int Height;

		/// <summary>
		/// Width and height are the big-endian words at bytes 16 and 20 of a PNG file.
		/// </summary>
		public Texture2D(string fileName, bool mipmap)
		{
			byte[] header = new byte[24];
			using (FileStream stream = File.OpenRead(fileName))
			{
				if (stream.Read(header, 0, 24) != 24 || header[1] != 'P' || header[2] != 'N' || header[3] != 'G')
				{
					throw new InvalidDataException(fileName + " is not a PNG file");
				}
			}
			Width = header[16] << 24 | header[17] << 16 | header[18] << 8 | header[19];
			Height = header[20] << 24 | header[21] << 16 | header[22] << 8 | header[23];
		}

		public void Dispose() { }
	}
}
