/*
 * Base for shader effects: Initialize keeps the graphics context and loads a shader program from
 * the given file, Begin makes it current, subclasses draw in Render, and Terminate disposes the
 * program.
 */
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;

namespace VelvaDex
{
	public abstract class EffectBase
	{
		protected GraphicsContext graphics;
		protected ShaderProgram shaderProgram;
		
		public virtual void Initialize(GraphicsContext graphics, string fileName)
		{
			this.graphics = graphics;
			shaderProgram = new ShaderProgram(fileName);
		}
		
		public virtual void Terminate()
		{
			shaderProgram.Dispose();
		}

		public virtual void Begin()
		{
			graphics.SetShaderProgram(shaderProgram);
		}
		
		public abstract void Render();
		
		public virtual void End()
		{
		}
	}
}
