/*
 * Draws a screen-space rectangle with a separate color per corner by moving and scaling a unit
 * quad through shader uniforms. Initialize binds six uniforms and fills a four-vertex buffer once.
 * Begin turns on blending, turns off depth and the other tests, and binds the buffer, after which
 * Render may be called many times. Terminate frees the buffer, then the shader.
 */
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;

namespace VelvaDex
{
	public class EffectColor2D : EffectBase
	{
		private VertexBuffer vertexBuffer;

		private Vector2 position;
		private Vector2 scale;
		private Vector4 color0;
		private Vector4 color1;
		private Vector4 color2;
		private Vector4 color3;
		
		/// <summary>
		/// Unit square corners in triangle-strip order, so (0,0), (0,1), (1,0), (1,1) make two
		/// triangles that cover it.
		/// </summary>
		private static float[] vertices = new float [] {
			0.0f, 0.0f,
			0.0f, 1.0f,
			1.0f, 0.0f,
			1.0f, 1.0f,
		};
		/// <summary>
		/// Each vertex carries a different one-hot four-float vector as its second attribute.
		/// </summary>
		private static float[] colors = new float [] {
			1.0f, 0.0f, 0.0f, 0.0f,
			0.0f, 1.0f, 0.0f, 0.0f,
			0.0f, 0.0f, 1.0f, 0.0f,
			0.0f, 0.0f, 0.0f, 1.0f,
		};
		private static ushort[] indices = new ushort[] {
			0, 1, 2, 3,
		};
		
		public override void Initialize(GraphicsContext graphics, string fileName)
		{
			base.Initialize(graphics, fileName);
			
			shaderProgram.SetUniformBinding(0, "u_Position");
			shaderProgram.SetUniformBinding(1, "u_Scale");
			shaderProgram.SetUniformBinding(2, "u_Color0");
			shaderProgram.SetUniformBinding(3, "u_Color1");
			shaderProgram.SetUniformBinding(4, "u_Color2");
			shaderProgram.SetUniformBinding(5, "u_Color3");
			
			// Four vertices, each with a 2D position and a four-float weight, plus four indices.
			vertexBuffer = new VertexBuffer(4, 4, VertexFormat.Float2, VertexFormat.Float4);
			vertexBuffer.SetVertices(0, vertices);
			vertexBuffer.SetVertices(1, colors);
			vertexBuffer.SetIndices(indices);
		}
		
		public override void Terminate()
		{
			vertexBuffer.Dispose();
			base.Terminate();
		}
		
		public override void Begin()
		{
			base.Begin();

			graphics.Enable(EnableMode.Blend);
			graphics.Disable(EnableMode.CullFace);
			graphics.Disable(EnableMode.DepthTest);
			graphics.Disable(EnableMode.Dither);
			graphics.Disable(EnableMode.PolygonOffsetFill);
			graphics.Disable(EnableMode.ScissorTest);
			graphics.Disable(EnableMode.StencilTest);

			graphics.SetVertexBuffer(0, vertexBuffer);
		}
		
		public override void Render()
		{
			// Alpha blending is set on each draw, since the sprite effects may leave an additive
			// blend function in the context.
			graphics.SetBlendFunc(BlendFuncMode.Add, BlendFuncFactor.SrcAlpha, BlendFuncFactor.OneMinusSrcAlpha);
			
			shaderProgram.SetUniformValue(0, ref position);
			shaderProgram.SetUniformValue(1, ref scale);
			shaderProgram.SetUniformValue(2, ref color0);
			shaderProgram.SetUniformValue(3, ref color1);
			shaderProgram.SetUniformValue(4, ref color2);
			shaderProgram.SetUniformValue(5, ref color3);
			graphics.DrawArrays(DrawMode.TriangleStrip, 0, 4);
		}
		
		public void Render(
			float spriteX0, float spriteY0, 
			float spriteX1, float spriteY1, 
			float colorR0, float colorG0, float colorB0, float colorA0, 
			float colorR1, float colorG1, float colorB1, float colorA1,
			float colorR2, float colorG2, float colorB2, float colorA2,
			float colorR3, float colorG3, float colorB3, float colorA3
		)
		{
			// Size comes from the two corners, e.g. (10,20) to (110,70) gives position (10,20) and
			// scale (100,50).
			float w = spriteX1 - spriteX0;
			float h = spriteY1 - spriteY0;
			
			position.X = spriteX0;
			position.Y = spriteY0;
			scale.X = w;
			scale.Y = h;
			color0.X = colorR0;
			color0.Y = colorG0;
			color0.Z = colorB0;
			color0.W = colorA0;
			color1.X = colorR1;
			color1.Y = colorG1;
			color1.Z = colorB1;
			color1.W = colorA1;
			color2.X = colorR2;
			color2.Y = colorG2;
			color2.Z = colorB2;
			color2.W = colorA2;
			color3.X = colorR3;
			color3.Y = colorG3;
			color3.Z = colorB3;
			color3.W = colorA3;
			
			// The colors are stored in the fields that the parameterless Render uploads.
			Render();
		}
	}
}
