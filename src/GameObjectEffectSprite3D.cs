using System;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Input;

namespace VelvaDex
{
	// Draw screen
	public class GameObjectEffectSprite3D : GameObjectBase
	{
		/// <summary>
		/// Selects how the 0..1 display progress is reshaped before interpolation; Sin rises fast
		/// and eases out, Cos starts slow and ends at full.
		/// </summary>
		public enum Curve
		{
			Linear = 0,
			Cos,
			Sin
		};
		Curve curve = Curve.Linear;

		private string textureName = null;

		// Display
		private Vector4 renderColor = new Vector4(1.0f, 1.0f, 1.0f, 1.0f);

		// Scaling
		private Vector2 scaleFrom = new Vector2(0.0f, 0.0f);
		private Vector2 scaleTo = new Vector2(0.0f, 0.0f);

		// Tinting
		private Vector4 renderColorFrom = new Vector4(0.0f, 0.0f, 0.0f, 0.0f);
		private Vector4 renderColorTo = new Vector4(0.0f, 0.0f, 0.0f, 0.0f);

		// Wait
		private int waitFrame = 0;
		private int waitFrameCnt = 0;

		// Display time
		private int dispFrame = 0;
		private int dispFrameCnt = 0;

		/// <summary>
		/// Instances are built once for the pool and reused, so every field must be reset in
		/// Initialize rather than here.
		/// </summary>
		public GameObjectEffectSprite3D()
		{
		}
		//! @brief
		//! Initialization
		//!
		//! @param[in]	position		World coordinates
		//! @param[in]	rotation		Rotation
		//! @param[in]	scaleFrom		Scaling at startup
		//! @param[in]  scaleTo			Scaling at end
		//! @param[in]	renderColorFrom	Tint at startup
		//! @param[in]  renderColorTo	Tint at end
		//! @param[in]  curve			Interpolation curve
		//! @param[in]	waitFrame		Wait frame count until display starts
		//! @param[in]	dispFrame		Display frame count
		//! @param[in]  textureName		Texture name
		public void Initialize(Vector3 position, Vector3 rotation, Vector2 scaleFrom, Vector2 scaleTo, Vector4 renderColorFrom, Vector4 renderColorTo, Curve curve, int waitFrame, int dispFrame, string textureName)
		{
			// Components are copied one by one into the inherited vectors so a pooled object keeps
			// no state from its last use.
			this.position.X = position.X;
			this.position.Y = position.Y;
			this.position.Z = position.Z;

			this.rotation.X = rotation.X;
			this.rotation.Y = rotation.Y;
			this.rotation.Z = rotation.Z;

			// Z scale is held at 1 because the sprite is a flat quad; only X and Y animate.
			this.scale.X = scaleFrom.X;
			this.scale.Y = scaleFrom.Y;
			this.scale.Z = 1.0f;

			this.renderColor.X = renderColorFrom.X;
			this.renderColor.Y = renderColorFrom.Y;
			this.renderColor.Z = renderColorFrom.Z;
			this.renderColor.W = renderColorFrom.W;

			this.scaleFrom.X = scaleFrom.X;
			this.scaleFrom.Y = scaleFrom.Y;
			this.scaleTo.X = scaleTo.X;
			this.scaleTo.Y = scaleTo.Y;

			this.renderColorFrom.X = renderColorFrom.X;
			this.renderColorFrom.Y = renderColorFrom.Y;
			this.renderColorFrom.Z = renderColorFrom.Z;
			this.renderColorFrom.W = renderColorFrom.W;
			this.renderColorTo.X   = renderColorTo.X;
			this.renderColorTo.Y   = renderColorTo.Y;
			this.renderColorTo.Z   = renderColorTo.Z;
			this.renderColorTo.W   = renderColorTo.W;

			// Both counters restart at zero so a reused object waits and plays its full duration
			// again.
			this.curve          = curve;
			this.waitFrame      = waitFrame;
			this.waitFrameCnt   = 0;
			this.dispFrame      = dispFrame;
			this.dispFrameCnt   = 0;
			this.textureName    = textureName;
		}
		//! @brief
		//! Move
		//!
		//! @retval	true	Deletion key
		//! @retval	false	No deletion key
		public override
		bool Move ()
		{
			GameCore gameCore = GameCore.GetInstance();

			// While waiting, the object neither animates nor draws; Draw uses the same check, so
			// both stay in step.
			if (waitFrameCnt != waitFrame)
			{
				waitFrameCnt++;
				return false;
			}

			// The end check runs before the ratio is computed, so the ratio reaches at most
			// (dispFrame-1)/dispFrame and the final To values are never quite reached.
			if (dispFrameCnt == dispFrame)
			{
				// Return self to cache
				gameCore.gameObjectSet.gameObjectCacheEffectSprite3D.Cache(this);
				// Return deletion key
				return true;
			}

			// Example: dispFrame 20 and dispFrameCnt 5 give 0.25. With dispFrame 0 the object is
			// returned to the pool on the first active frame, so this division is never reached
			// with zero.
			float frameRatio = (float)dispFrameCnt/(float)dispFrame;
			// Curve correction
			if (curve == Curve.Sin)
			{
				// Sin maps 0.25 to sin(22.5 degrees), about 0.38, so change is front-loaded.
				frameRatio = (float)Math.Sin(FMath.Radians(frameRatio*90.0f));
			}
			else if (curve == Curve.Cos)
			{
				// Cos maps 0.25 to 1-cos(22.5 degrees), about 0.08, so change is back-loaded.
				frameRatio = 1.0f-(float)Math.Cos(FMath.Radians(frameRatio*90.0f));
			}
			// Scaling
			this.scale.X     = FMath.Lerp(this.scaleFrom.X,     this.scaleTo.X,     frameRatio);
			this.scale.Y     = FMath.Lerp(this.scaleFrom.Y,     this.scaleTo.Y,     frameRatio);

			// Tint
			this.renderColor.X = FMath.Lerp(this.renderColorFrom.X, this.renderColorTo.X, frameRatio);
			this.renderColor.Y = FMath.Lerp(this.renderColorFrom.Y, this.renderColorTo.Y, frameRatio);
			this.renderColor.Z = FMath.Lerp(this.renderColorFrom.Z, this.renderColorTo.Z, frameRatio);
			this.renderColor.W = FMath.Lerp(this.renderColorFrom.W, this.renderColorTo.W, frameRatio);

			// Counted after interpolation so the first displayed frame uses ratio 0, the exact
			// From values.
			dispFrameCnt++;
			return false;
		}
		//! @brief
		//! Draw
		public override
		void Draw ()
		{
			GameCore gameCore = GameCore.GetInstance();

			// Hidden during the wait so it never draws with stale values from a previous use.
			if (waitFrameCnt != waitFrame)
				return;

			// Texture
			Texture2D texture = gameCore.assetTexture2D.GetAsset(textureName + ".png");

			// Texture UV
			float posTextureScreenLx = 0.0f;
			// The whole texture is used as one sprite, in pixel units.
			float posTextureScreenRx = texture.Width;
			float posTextureScreenUy = 0.0f;
			float posTextureScreenBy = texture.Height;

			// Calculate transformation matrix
			CalculateMatrix();

			gameCore.effectSprite3D.Begin();
			gameCore.effectSprite3D.world = this.matrixWorld;
			// Additive blending brightens what is behind, so a black tint or zero alpha makes it
			// effectively invisible.
			gameCore.effectSprite3D.Render(EffectSprite3D.BlendMode.Additive, texture, posTextureScreenLx, posTextureScreenUy, posTextureScreenRx, posTextureScreenBy, renderColor.X, renderColor.Y, renderColor.Z, renderColor.W);
			gameCore.effectSprite3D.End();

			return ;
		}
		//! @brief
		//! Collision detection (detecting another character)
		//! @param[in]	gameObject	Target to detect collision
		//! @retval	true	Collided
		//! @retval	false	Not collided
		public override
		bool CollisionCheck (GameObjectBase gameObject)
		{
			return false;
		}
		//! @brief
		//! Collision detection (handling detected collision)
		//! @param[in]	gameObject	Detected object
		//! @retval	true	Object is deleted by collision
		//! @retval	false	Object is not deleted by collision
		public override
		bool Collision (GameObjectBase gameObject)
		{
			// Ignore generated object type GameObject
			return false;
		}
		//! @brief
		//! Calculate transformation matrix
		private void CalculateMatrix()
		{	GameCore gameCore = GameCore.GetInstance();
			// Rotation is applied before scaling in the combined matrix.
			Matrix4	matrixR = Matrix4.RotationYxz(this.rotation);
			Matrix4 matrixS = Matrix4.Scale(this.scale);
			//
			// The effect should face a billboard at the camera.
			//
			// The inverse view's turn alone faces the camera; the effect stands at its position.
			Matrix4 matrixB = gameCore.effectSprite3D.viewInverse;
			matrixB.M41 = matrixB.M42 = matrixB.M43 = 0.0f;
			matrixWorld = Matrix4.Translation(this.position) * matrixB * matrixR * matrixS;
			return;
		}
	}
}
