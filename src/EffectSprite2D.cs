/*
 * Draws a textured, tinted rectangle in screen space by moving and scaling a unit quad through
 * shader uniforms and picking the texture region by two corner coordinates. The parameterised
 * Render turns pixel rectangles into uniform values, stores the blend mode and texture in fields,
 * then calls the parameterless Render, which uploads them and draws. Begin must run before drawing
 * to set state and bind the buffer. Terminate frees the buffer, then the shader.
 */
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;

namespace VelvaDex
{
	public class EffectSprite2D : EffectBase
	{
		public enum BlendMode
		{
			Normal,
			Additive,
		}
		
		private VertexBuffer vertexBuffer;
		
		/// <summary>
		/// Set by each parameterised Render and reused if the parameterless Render is called again.
		/// </summary>
		private BlendMode blendMode;
		private Texture2D texture;
		
		private Vector2 position;
		private Vector2 scale;
		private Vector4 color;
		private Vector2 texCoord0;
		private Vector2 texCoord1;
		
		private static float[] vertices = new float [] {
			0.0f, 0.0f,
			0.0f, 1.0f,
			1.0f, 0.0f,
			1.0f, 1.0f,
		};
		private static float[] texcoords = new float [] {
			0.0f, 0.0f,
			0.0f, 1.0f,
			1.0f, 0.0f,
			1.0f, 1.0f,
		};
		private static float[] colors = new float [] {
			1.0f, 1.0f, 1.0f, 1.0f,
			1.0f, 1.0f, 1.0f, 1.0f,
			1.0f, 1.0f, 1.0f, 1.0f,
			1.0f, 1.0f, 1.0f, 1.0f,
		};
		private static ushort[] indices = new ushort [] {
			0, 1, 2, 3,
		};

		public override void Initialize(GraphicsContext graphics, string fileName)
		{
			base.Initialize(graphics, fileName);
			
			shaderProgram.SetUniformBinding(0, "u_Position");
			shaderProgram.SetUniformBinding(1, "u_Scale");
			shaderProgram.SetUniformBinding(2, "u_Color");
			shaderProgram.SetUniformBinding(3, "u_TexCoord0");
			shaderProgram.SetUniformBinding(4, "u_TexCoord1");
			
			vertexBuffer = new VertexBuffer(4, 4, VertexFormat.Float2, VertexFormat.Float2, VertexFormat.Float4);
			vertexBuffer.SetVertices(0, vertices);
			vertexBuffer.SetVertices(1, texcoords);
			vertexBuffer.SetVertices(2, colors);
			vertexBuffer.SetIndices(indices);
			
			// Normal is the default until the first parameterised Render.
			blendMode = EffectSprite2D.BlendMode.Normal;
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
			// Normal blends by source alpha. Additive adds source and destination colors at full
			// weight and ignores alpha.
			if (blendMode == BlendMode.Normal)
			{
				graphics.SetBlendFunc(BlendFuncMode.Add, BlendFuncFactor.SrcAlpha, BlendFuncFactor.OneMinusSrcAlpha);
			}
			else if (blendMode == BlendMode.Additive)
			{
				graphics.SetBlendFunc(BlendFuncMode.Add, BlendFuncFactor.One, BlendFuncFactor.One);
			}
			
			shaderProgram.SetUniformValue(0, ref position);
			shaderProgram.SetUniformValue(1, ref scale);
			shaderProgram.SetUniformValue(2, ref color);
			shaderProgram.SetUniformValue(3, ref texCoord0);
			shaderProgram.SetUniformValue(4, ref texCoord1);
			
			// Texture unit 0 is bound on each draw, as successive calls may pass different
			// textures.
			graphics.SetTexture(0, texture);
			
			graphics.DrawArrays(DrawMode.TriangleStrip, 0, 4);
		}
		
		public void Render(
			EffectSprite2D.BlendMode blendMode, Texture2D texture, 
			float spriteX0, float spriteY0, 
			float spriteX1, float spriteY1, 
			float textureX0, float textureY0, 
			float textureX1, float textureY1, 
			float colorR, float colorG, float colorB, float colorA
		)
		{
			// A quarter texel, e.g. 0.0039 for a 64-wide texture; insetting the edges by it keeps
			// neighbouring texels in an atlas from bleeding in.
			float texelInsetW = 1.0f / (float)texture.Width / 4.0f;
			float texelInsetH = 1.0f / (float)texture.Height / 4.0f;
			
			// Sprite size is the corner difference, e.g. (10,20) to (42,52) gives scale (32,32).
			float spriteW = spriteX1 - spriteX0;
			float spriteH = spriteY1 - spriteY0;
			
			float textureW = textureX1 - textureX0;
			float textureH = textureY1 - textureY0;
			
			position.X = spriteX0;
			position.Y = spriteY0;
			scale.X = spriteW;
			scale.Y = spriteH;
			color.X = colorR;
			color.Y = colorG;
			color.Z = colorB;
			color.W = colorA;
			// Pixel coordinates become 0 to 1 and move inward. For example, on a 64-wide texture,
			// textureX0 16 and textureX1 32 give 0.25 + 0.0039 = 0.2539 and 0.5 - 0.0039 = 0.4961.
			texCoord0.X = textureX0 / (float)texture.Width + texelInsetW;
			texCoord0.Y = textureY0 / (float)texture.Height + texelInsetH;
			texCoord1.X = (textureX0 + textureW) / (float)texture.Width - texelInsetW;
			texCoord1.Y = (textureY0 + textureH) / (float)texture.Height - texelInsetH;
			
			// Stored in fields because the parameterless Render reads the blend mode and texture
			// from them.
			this.blendMode = blendMode;
			this.texture = texture;
			
			Render();
		}
	}
}
