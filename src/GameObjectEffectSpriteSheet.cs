using System;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Input;

namespace VelvaDex
{
	// Draw screen
	public class GameObjectEffectSpriteSheet : GameObjectBase
	{
		/// <summary>
		/// Same curve choices as the 3D sprite: Sin eases out, Cos eases in.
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
		private float scaleFrom = 0.0f;
		private float scaleTo   = 0.0f;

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

		/// <summary>
		/// Pixel offset of the visible content within a cell at the default scale; it grows with
		/// the drawn scale.
		/// </summary>
		private int cellOffsetX = 0;
		private int cellOffsetY = 0;

		private Vector3 cellOffset = new Vector3(0.0f, 0.0f, 0.0f);

		public GameObjectEffectSpriteSheet()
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
		public void Initialize(Vector3 position, Vector3 rotation, float scaleFrom, float scaleTo, bool renderColorFade, Vector4 renderColorFrom, Vector4 renderColorTo, Curve curve, int waitFrame, int dispFrame, int cellFrame, int cellCount, int cellSize, int cellTextureSize, int cellOffsetX, int cellOffsetY, string textureName)
		{
			this.position.X    = position.X;
			this.position.Y    = position.Y;
			this.position.Z    = position.Z;

			this.rotation.X    = rotation.X;
			this.rotation.Y    = rotation.Y;
			this.rotation.Z    = rotation.Z;

			this.scale.X       = scaleFrom;
			this.scale.Y       = scaleFrom;
			this.scale.Z       = 1.0f;

			// Colour starts at zero so nothing shows until Move sets a real tint on the first
			// displayed frame.
			this.renderColor.X = 0.0f;
			this.renderColor.Y = 0.0f;
			this.renderColor.Z = 0.0f;
			this.renderColor.W = 0.0f;

			this.scaleFrom = scaleFrom;
			this.scaleTo = scaleTo;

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

			// Example: a 512 texture with 128 cells gives 4 per line and 16 per sheet. cellSize
			// must not be 0.
			this.cellPerLine  = cellTextureSize / cellSize;
			this.cellPerSheet = this.cellPerLine * this.cellPerLine;
			this.cellCurrent  = 0;
			this.cellPage     = 0;
			this.cellFrame    = cellFrame;
			this.cellCount    = cellCount;
			this.cellSize     = cellSize;
			this.cellOffsetX  = cellOffsetX;
			this.cellOffsetY  = cellOffsetY;

			this.textureName  = textureName;
			// Kept in step with Move, though the matrix is not used by this 2D draw.
			CalculateMatrix();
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

			// Returns itself to its own pool before reporting deletion, so the manager only drops
			// it from the list.
			if (dispFrameCnt == dispFrame)
			{
				// Return self to cache
				gameCore.gameObjectSet.gameObjectCacheEffectSpriteSheet.Cache(this);
				// Return deletion key
				return true;
			}

			float frameRatio = (float)dispFrameCnt/(float)dispFrame;
			// Curve Correction
			if (curve == Curve.Sin)
			{
				frameRatio = (float)Math.Sin(FMath.Radians(frameRatio*90.0f));
			}
			else if (curve == Curve.Cos)
			{
				frameRatio = 1.0f-(float)Math.Cos(FMath.Radians(frameRatio*90.0f));
			}
			// The scale is a half-size in screen units: the drawn quad spans position minus scale
			// to position plus scale.
			float scale = FMath.Lerp(scaleFrom, scaleTo, frameRatio);
			// Expansion
			this.scale.X = scale;
			this.scale.Y = scale;
			this.scale.Z = 1.0f;

			// Width of the gap between the top and the ears
			float scaleDefault = this.cellSize*0.5f;
			float offsetX = this.cellOffsetX*(scale/scaleDefault);
			float offsetY = this.cellOffsetY*(scale/scaleDefault);
			this.cellOffset.X = offsetX;
			this.cellOffset.Y = offsetY;
			this.cellOffset.Z = 0.0f;

			float widthFade;
			// Tint
			if (renderColorFade)
			{
				// Example with dispFrame 100: frame 15 gives 0.5, frame 85 gives 0.5, and frames
				// 30..70 give 1. With dispFrame under 60 the ramps overlap and the rising one
				// wins.
				if (dispFrameCnt < 30)
				{
					widthFade = (float)dispFrameCnt/30.0f;
				}
				else if (dispFrameCnt > dispFrame - 30)
				{
					widthFade = (float)(dispFrame - dispFrameCnt)/30.0f;
				}
				else{
					widthFade = 1.0f;
				}
			}
			else
			{
				widthFade = 1.0f;
			}
			this.renderColor.X = FMath.Lerp(this.renderColorFrom.X, this.renderColorTo.X, frameRatio)*widthFade;
			this.renderColor.Y = FMath.Lerp(this.renderColorFrom.Y, this.renderColorTo.Y, frameRatio)*widthFade;
			this.renderColor.Z = FMath.Lerp(this.renderColorFrom.Z, this.renderColorTo.Z, frameRatio)*widthFade;
			// Alpha is not faded; with additive blending, darkening RGB alone is what hides the
			// sprite.
			this.renderColor.W = FMath.Lerp(this.renderColorFrom.W, this.renderColorTo.W, frameRatio);

			// Switch frame
			int cellFrameCnt = dispFrameCnt%cellFrame;
			// Multiplying before dividing spreads cellCount cells evenly over cellFrame frames;
			// e.g. 16 cells over 32 frames changes cell every 2 frames.
			this.cellCurrent = this.cellCount*cellFrameCnt/cellFrame;
			// Page index selects which numbered texture file holds the current cell.
			this.cellPage    = this.cellCurrent/cellPerSheet;

			dispFrameCnt++;

			CalculateMatrix();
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
			float posTextureScreenLx = this.position.X-scale.X - cellOffset.X;
			float posTextureScreenRx = this.position.X+scale.X - cellOffset.X;
			float posTextureScreenUy = this.position.Y-scale.Y - cellOffset.Y;
			float posTextureScreenBy = this.position.Y+scale.Y - cellOffset.Y;
			// Example with 4 cells per line and 128-pixel cells: cell 6 on its page sits at column
			// 2 and row 1, so left is 256 and top is 128.
			float posTextureLx = cellCurrent%cellPerSheet%cellPerLine*cellSize;
			float posTextureRx = posTextureLx + cellSize;
			float posTextureUy = cellCurrent%cellPerSheet/cellPerLine*cellSize;
			float posTextureBy = posTextureUy + cellSize;

			gameCore.effectSprite2D.Begin();
			gameCore.effectSprite2D.Render(EffectSprite2D.BlendMode.Additive, texture, posTextureScreenLx, posTextureScreenUy, posTextureScreenRx, posTextureScreenBy, posTextureLx, posTextureUy, posTextureRx, posTextureBy, this.renderColor.X, this.renderColor.Y, this.renderColor.Z, this.renderColor.W);
			gameCore.effectSprite2D.End();
		}
		//! @brief
		//! Collision detection (detecting another character)
		//!
		//! @param[in]	gameObject	Target to detect collision
		//!
		//! @retval	true	Collided
		//! @retval	false	Not collided
		public override
		bool CollisionCheck (GameObjectBase gameObject)
		{
			return false;
		}
		//! @brief
		//! Collision detection (handling detected collision)
		//!
		//! @param[in]	gameObject	Detected object
		//!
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
		{
		}
	}
}
