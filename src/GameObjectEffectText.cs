using System;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Input;

namespace VelvaDex
{
	/// <summary>
	/// Floating text that rises and falls once in an arc over its display time, reused from a pool.
	/// </summary>
	public class GameObjectEffectText : GameObjectBase
	{
		// Wait
		private int waitFrame = 0;
		private int waitFrameCnt = 0;
		// Display time
		private int dispFrame = 0;
		private int dispFrameCnt = 0;

		// Text
		private string text;

		public GameObjectEffectText()
		{
		}
		//! @brief
		//! Initialization
		//!
		//! @param[in]	position		World coordinates
		//! @param[in]	waitFrame		Wait frame count until display starts
		//! @param[in]	dispFrame		Display frame count
		//! @param[in]	text			Text
		public void Initialize(Vector3 position, int waitFrame, int dispFrame, string text)
		{
			this.position.X = position.X;
			this.position.Y = position.Y;
			this.position.Z = position.Z;

			// Rotation and scale are reset because pooled instances may have been used before;
			// text drawing ignores them.
			this.rotation.X = 0.0f;
			this.rotation.Y = 0.0f;
			this.rotation.Z = 0.0f;

			this.scale.X = 1.0f;
			this.scale.Y = 1.0f;
			this.scale.Z = 1.0f;

			this.waitFrame    = waitFrame;
			this.waitFrameCnt = 0;
			this.dispFrame    = dispFrame;
			this.dispFrameCnt = 0;

			this.text         = text;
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

			// Returns itself to its own pool before reporting deletion, so the caller only removes
			// it from its list.
			if (dispFrameCnt == dispFrame)
			{
				// Return self to cache
				gameCore.gameObjectSet.gameObjectCacheEffectText.Cache(this);
				// Return deletion key
				return true;
			}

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

			// Calculate current frameCnt
			float   frameRatio = (float)dispFrameCnt/(float)dispFrame;
			// Half a sine period over the display time: rise 0 at start, peak 64 pixels at the
			// midpoint, back near 0 at the end.
			float   offsetTextY   = FMath.Sin(frameRatio*180.0f*FMath.DegToRad)*64.0f;

			gameCore.effectSprite2D.Begin();
			// Text is centred horizontally on position and moved up, since screen Y grows
			// downward.
			gameCore.fontDictionary.Render(this.position.X - gameCore.fontDictionary.GetTextWidth(text) / 2, this.position.Y - offsetTextY, text);
			gameCore.effectSprite2D.End();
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
	}
}
