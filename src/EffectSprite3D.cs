/*
 * Draws a textured, tinted quad in 3D space: a fixed square from -1 to 1 is placed by the world
 * matrix and projected by a cached view-projection product. Callers set projection, view and world
 * through properties, call Begin, then call the parameterised Render. That Render converts a pixel
 * texture region to coordinates, stores the blend mode and texture, and draws through the
 * parameterless Render. Terminate frees the buffer, then the shader.
 */
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;

namespace VelvaDex
{
	public class EffectSprite3D : EffectBase
	{
		public enum BlendMode
		{
			Normal,
			Additive,
		}
		
		private VertexBuffer vertexBuffer;
		
		private BlendMode blendMode;
		private Texture2D texture;
		
		private Vector4 color;
		private Vector2 texCoord0;
		private Vector2 texCoord1;
		
		private Matrix4 _projection;
		private Matrix4 _view;
		private Matrix4 _viewInverse;
		private Matrix4 _viewProjection;
		private Matrix4 _world;
		
		/// <summary>
		/// Both the projection and view setters recompute _viewProjection as projection times view,
		/// so setting them in either order ends with a current product. Until both are set, the
		/// product is a zero matrix.
		/// </summary>
		public Matrix4 projection
		{
			get { return _projection; }
			set {
				_projection = value;
				_viewProjection = _projection * _view;
			}
		}
		
		public Matrix4 view
		{
			get { return _view; }
			set {
				_view = value;
				// The inverse is refreshed only here. A value written through the viewInverse
				// setter lasts until view is set again.
				_viewInverse = _view.Inverse();
				_viewProjection = _projection * _view;
			}
		}
		
		public Matrix4 viewInverse
		{
			get { return _viewInverse; }
			set {
				_viewInverse = value;
			}
		}

		public Matrix4 world
		{
			get { return _world; }
			set {
				_world = value;
			}
		}

		/// <summary>
		/// Square centered on the origin and two units wide. The vertex at (-1,+1) takes texture
		/// coordinate (0,0), and the vertex at (+1,-1) takes (1,1).
		/// </summary>
		private static float[] vertices = new float [] {
			-1.0f, +1.0f,
			-1.0f, -1.0f,
			+1.0f, +1.0f,
			+1.0f, -1.0f,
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
			
			shaderProgram.SetUniformBinding(0, "u_ViewProjection");
			shaderProgram.SetUniformBinding(1, "u_WorldMatrix");
			shaderProgram.SetUniformBinding(2, "u_Color");
			shaderProgram.SetUniformBinding(3, "u_TexCoord0");
			shaderProgram.SetUniformBinding(4, "u_TexCoord1");
			
			vertexBuffer = new VertexBuffer(4, 4, VertexFormat.Float2, VertexFormat.Float2, VertexFormat.Float4);
			vertexBuffer.SetVertices(0, vertices);
			vertexBuffer.SetVertices(1, texcoords);
			vertexBuffer.SetVertices(2, colors);
			vertexBuffer.SetIndices(indices);
			
			blendMode = EffectSprite3D.BlendMode.Normal;
		}
		
		public override void Terminate()
		{
			vertexBuffer.Dispose();
			base.Terminate();
		}
		
		public override void Begin()
		{
			base.Begin();

			// Depth testing is off, so draw order alone decides which sprite covers another.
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
			if (blendMode == BlendMode.Normal)
			{
				graphics.SetBlendFunc(BlendFuncMode.Add, BlendFuncFactor.SrcAlpha, BlendFuncFactor.OneMinusSrcAlpha);
			}
			else if (blendMode == BlendMode.Additive)
			{
				graphics.SetBlendFunc(BlendFuncMode.Add, BlendFuncFactor.One, BlendFuncFactor.One);
			}
			
			shaderProgram.SetUniformValue(0, ref _viewProjection);
			shaderProgram.SetUniformValue(1, ref _world);
			shaderProgram.SetUniformValue(2, ref color);
			shaderProgram.SetUniformValue(3, ref texCoord0);
			shaderProgram.SetUniformValue(4, ref texCoord1);
			
			graphics.SetTexture(0, texture);
			
			graphics.DrawArrays(DrawMode.TriangleStrip, 0, 4);
		}
		
		/// <summary>
		/// No position or size is passed: placement comes only from world and the view-projection
		/// product, so those must be set first.
		/// </summary>
		public void Render(
			EffectSprite3D.BlendMode blendMode, Texture2D texture, 
			float textureX0, float textureY0, 
			float textureX1, float textureY1, 
			float colorR, float colorG, float colorB, float colorA
		)
		{
			float texelInsetW = 1.0f / (float)texture.Width / 4.0f;
			float texelInsetH = 1.0f / (float)texture.Height / 4.0f;
			
			float textureW = textureX1 - textureX0;
			float textureH = textureY1 - textureY0;
			
			color.X = colorR;
			color.Y = colorG;
			color.Z = colorB;
			color.W = colorA;
			texCoord0.X = textureX0 / (float)texture.Width + texelInsetW;
			texCoord0.Y = textureY0 / (float)texture.Height + texelInsetH;
			// For example, on a 128-tall texture, textureY0 0 and textureY1 128 give about 0.00195
			// and 0.99805, a quarter texel inside each edge.
			texCoord1.X = (textureX0 + textureW) / (float)texture.Width - texelInsetW;
			texCoord1.Y = (textureY0 + textureH) / (float)texture.Height - texelInsetH;
			
			this.blendMode = blendMode;
			this.texture = texture;
			
			Render();
		}
	}
}
