using System;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Input;

namespace VelvaDex
{
	// Draw screen
	public class GameObjectEffectSpriteSheet3D : GameObjectBase
	{
		/// <summary>
		/// Same curve choices as the other effects.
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
		private bool    renderColorFade = false;
		private Vector4 renderColorFrom = new Vector4(0.0f, 0.0f, 0.0f, 0.0f);
		private Vector4 renderColorTo = new Vector4(0.0f, 0.0f, 0.0f, 0.0f);

		// Wait
		private int waitFrame = 0;
		private int waitFrameCnt = 0;

		// Display time
		private int dispFrame = 0;
		private int dispFrameCnt = 0;

		// Sprite sheet settings
		private int cellPerLine  = 0;
		private int cellPerSheet = 0;
		private int cellCurrent  = 0;
		private int cellPage     = 0;
		private int cellFrame    = 0;
		private int cellCount    = 0;
		private int cellSize     = 0;

		private int cellOffsetX = 0;
		private int cellOffsetY = 0;

		private Vector3 cellOffset = new Vector3(0.0f, 0.0f, 0.0f);

		public GameObjectEffectSpriteSheet3D()
		{
		}
		//! @brief
		//! Initialization
		//!
		//! @param[in]	position			World coordinates
		//! @param[in]	rotation			Rotation
		//! @param[in]	scaleFrom			Scaling at startup
		//! @param[in]  scaleTo				Scaling at end
		//! @param[in]  renderColorFade		Fade tint in and out
		//! @param[in]	renderColorFrom		Tint at startup
		//! @param[in]  renderColorTo 		Tint at end
		//! @param[in]  curve				Interpolation curve
		//! @param[in]	waitFrame			Wait frame count until display starts
		//! @param[in]	dispFrame			Display frame count
		//! @param[in]	cellFrame			Display frame count per 1 cell
		//! @param[in]	cellCount			Cell count
		//! @param[in]	cellSize			Cell size
		//! @param[in]	cellTextureSize		Texture size
		//! @param[in]	cellOffsetX			Cell offset X
		//! @param[in]	cellOffsetY			Cell offset Y
		//! @param[in]  textureName			Texture name
		public void Initialize(Vector3 position, Vector3 rotation, Vector2 scaleFrom, Vector2 scaleTo, bool renderColorFade, Vector4 renderColorFrom, Vector4 renderColorTo, Curve curve, int waitFrame, int dispFrame, int cellFrame, int cellCount, int cellSize, int cellTextureSize, int cellOffsetX, int cellOffsetY, string textureName)
		{
			this.position.X = position.X;
			this.position.Y = position.Y;
			this.position.Z = position.Z;

			this.rotation.X = rotation.X;
			this.rotation.Y = rotation.Y;
			this.rotation.Z = rotation.Z;

			this.scale.X = scaleFrom.X;
			this.scale.Y = scaleFrom.Y;
			this.scale.Z = 1.0f;

			// The first frame after the wait shows the From tint without fade applied; Move
			// overwrites it before the next draw.
			this.renderColor.X = renderColorFrom.X;
			this.renderColor.Y = renderColorFrom.Y;
			this.renderColor.Z = renderColorFrom.Z;
			this.renderColor.W = renderColorFrom.W;

			this.scaleFrom.X = scaleFrom.X;
			this.scaleFrom.Y = scaleFrom.Y;
			this.scaleTo.X = scaleTo.X;
			this.scaleTo.Y = scaleTo.Y;

			this.renderColorFade = renderColorFade;
			this.renderColorFrom.X = renderColorFrom.X;
			this.renderColorFrom.Y = renderColorFrom.Y;
			this.renderColorFrom.Z = renderColorFrom.Z;
			this.renderColorFrom.W = renderColorFrom.W;
			this.renderColorTo.X   = renderColorTo.X;
			this.renderColorTo.Y   = renderColorTo.Y;
			this.renderColorTo.Z   = renderColorTo.Z;
			this.renderColorTo.W   = renderColorTo.W;

			this.curve        = curve;
			this.waitFrame    = waitFrame;
			this.waitFrameCnt = 0;
			this.dispFrame    = dispFrame;
			this.dispFrameCnt = 0;

			// cellSize must not be 0, and cellTextureSize should be a multiple of it or edge
			// pixels go unused.
			this.cellPerLine  = cellTextureSize / cellSize;
			this.cellPerSheet = this.cellPerLine*this.cellPerLine;
			this.cellCurrent  = 0;
			this.cellPage     = 0;
			this.cellFrame    = cellFrame;
			this.cellCount    = cellCount;
			this.cellSize     = cellSize;
			this.cellOffsetX  = cellOffsetX;
			this.cellOffsetY  = cellOffsetY;

			this.textureName  = textureName;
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

			if (waitFrameCnt != waitFrame)
			{
				waitFrameCnt++;
				return false;
			}

			// Returns itself to its own pool before reporting deletion so the manager only drops
			// it from the list.
			if (dispFrameCnt == dispFrame)
			{
				// Return self to cache
				gameCore.gameObjectSet.gameObjectCacheEffectSpriteSheet3D.Cache(this);
				// Return deletion key
				return true;
			}

			float frameRatio = (float)dispFrameCnt/(float)dispFrame;
			// Curve correction
			if (curve == Curve.Sin)
			{
				frameRatio = (float)Math.Sin(FMath.Radians(frameRatio*90.0f));
			}
			else if (curve == Curve.Cos)
			{
				frameRatio = 1.0f-(float)Math.Cos(FMath.Radians(frameRatio*90.0f));
			}
			// Scaling
			this.scale.X     = FMath.Lerp(this.scaleFrom.X,     this.scaleTo.X,     frameRatio);
			this.scale.Y     = FMath.Lerp(this.scaleFrom.Y,     this.scaleTo.Y,     frameRatio);

			// Tint Fade
			float widthFade;
			if (renderColorFade)
			{
				// Example with dispFrame 60: frame 5 gives 0.33, frame 50 gives 0.67. With
				// dispFrame under 30 the ramps overlap and the rising one wins.
				if (dispFrameCnt < 15)
				{
					widthFade = (float)dispFrameCnt/15.0f;
				}
				else if (dispFrameCnt > dispFrame - 15)
				{
					widthFade = (float)(dispFrame - dispFrameCnt)/15.0f;
				}
				else{
					widthFade = 1.0f;
				}
			}
			else
			{
				widthFade = 1.0f;
			}
			// Tint
			this.renderColor.X = FMath.Lerp(this.renderColorFrom.X, this.renderColorTo.X, frameRatio)*widthFade;
			this.renderColor.Y = FMath.Lerp(this.renderColorFrom.Y, this.renderColorTo.Y, frameRatio)*widthFade;
			this.renderColor.Z = FMath.Lerp(this.renderColorFrom.Z, this.renderColorTo.Z, frameRatio)*widthFade;
			// Unlike the 2D sheet, alpha is faded as well as RGB.
			this.renderColor.W = FMath.Lerp(this.renderColorFrom.W, this.renderColorTo.W, frameRatio)*widthFade;

			// switch frame
			int cellFrameCnt = dispFrameCnt%cellFrame;
			// Example: 8 cells over 24 frames gives a new cell every 3 frames.
			this.cellCurrent = this.cellCount*cellFrameCnt/cellFrame;
			this.cellPage    = this.cellCurrent/cellPerSheet;

			dispFrameCnt++;

			return false;
		}
		//! @brief
		//! Draw
		public override
		void Draw ()
		{
			GameCore gameCore = GameCore.GetInstance();

			if (waitFrameCnt != waitFrame)
				return;

			// Texture
			Texture2D texture = gameCore.assetTexture2D.GetAsset(textureName + "_" + this.cellPage.ToString("D2") + ".png");

			// Texture UV
			float posTextureLx = cellCurrent%cellPerSheet%cellPerLine*cellSize;
			float posTextureRx = posTextureLx + cellSize;
			float posTextureUy = cellCurrent%cellPerSheet/cellPerLine*cellSize;
			float posTextureBy = posTextureUy + cellSize;

			// Calculate transformation matrix
			CalculateMatrix();

			gameCore.effectSprite3D.Begin();
			gameCore.effectSprite3D.world = this.matrixWorld;
			gameCore.effectSprite3D.Render(EffectSprite3D.BlendMode.Additive, texture, posTextureLx, posTextureUy, posTextureRx, posTextureBy, this.renderColor.X, this.renderColor.Y, this.renderColor.Z, this.renderColor.W);
			gameCore.effectSprite3D.End();

			return;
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
			// Generated object type GameObject is ignored
			return false;
		}
		//! @brief
		//! Calculate transformation matrix
		private void CalculateMatrix()
		{
			GameCore gameCore = GameCore.GetInstance();

			// Margins at top and ears
			float scaleDefault = this.cellSize*0.5f;
			float offsetX = this.cellOffsetX*(scale.X/scaleDefault);
			float offsetY = this.cellOffsetY*(scale.Y/scaleDefault);
			// These values are replaced below by the camera-aligned offset; only offsetX and
			// offsetY carry forward.
			this.cellOffset.X = -offsetX;
			this.cellOffset.Y =  offsetY;
			this.cellOffset.Z = 0.0f;
			//
			// The effect should face a billboard at the camera.
			//
			Vector3 cellOffsetX;
			// The first view column is the camera right axis in world space, so the X offset moves
			// along screen right whatever the camera angle.
			cellOffsetX.X = offsetX*gameCore.effectSprite3D.view.M11;
			cellOffsetX.Y = offsetX*gameCore.effectSprite3D.view.M21;
			cellOffsetX.Z = offsetX*gameCore.effectSprite3D.view.M31;
			Vector3 cellOffsetY;
			// The second view column is the camera up axis, so the Y offset moves along screen up.
			cellOffsetY.X = offsetY*gameCore.effectSprite3D.view.M12;
			cellOffsetY.Y = offsetY*gameCore.effectSprite3D.view.M22;
			cellOffsetY.Z = offsetY*gameCore.effectSprite3D.view.M32;
			//
			this.cellOffset.X = cellOffsetX.X + cellOffsetY.X;
			this.cellOffset.Y = cellOffsetX.Y + cellOffsetY.Y;
			this.cellOffset.Z = cellOffsetX.Z + cellOffsetY.Z;
			
			// The offset is added to the translation only, so it shifts the billboard without
			// being rotated or scaled a second time.
			Vector3 effectPosition = this.position + this.cellOffset;
			Matrix4	matrixR = Matrix4.RotationYxz(this.rotation);
			Matrix4 matrixS = Matrix4.Scale(this.scale);
			// The inverse view's turn alone faces the camera; the effect stands at its position.
			Matrix4 matrixB = gameCore.effectSprite3D.viewInverse;
			matrixB.M41 = matrixB.M42 = matrixB.M43 = 0.0f;
			matrixWorld = Matrix4.Translation(effectPosition) * matrixB * matrixR * matrixS;

			return;
		}
	}
}
