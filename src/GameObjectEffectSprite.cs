/*
 * A screen-space sprite effect that waits a set number of frames, then over dispFrame frames eases
 * its size and color from start to end values before returning itself to its pool. Initialize must
 * be called on each reuse, since it resets both counters. Move then advances one frame per call,
 * and Draw only draws once the wait is over. Drawing uses additive blending and stretches the
 * whole named texture over a square centered on position.
 */
using System;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Imaging;

namespace VelvaDex
{
	public class GameObjectEffectSprite : GameObjectBase
	{
		public enum Curve
		{
			Linear = 0,
			Cos,
			Sin,
		}

		private Curve					curve						= Curve.Linear;
		private string					textureName					= null;
		private Vector4					renderColor					= new Vector4(1f, 1f, 1f, 1f);
		private float					scaleFrom					= 0f;
		private float					scaleTo						= 0f;
		private Vector4					renderColorFrom				= new Vector4(0f, 0f, 0f, 0f);
		private Vector4					renderColorTo				= new Vector4(0f, 0f, 0f, 0f);
		/// <summary>
		/// Wait and display frames each have a target and a counter, and the counters only rise
		/// toward their targets.
		/// </summary>
		private int						waitFrame					= 0;
		private int						waitFrameCnt				= 0;
		private int						dispFrame					= 0;
		private int						dispFrameCnt				= 0;

		//
		// イニシャライズ
		//
		public void Initialize(Vector3 position, Vector3 rotation, float scaleFrom, float scaleTo, Vector4 renderColorFrom, Vector4 renderColorTo, Curve curve, int waitFrame, int dispFrame, string textureName)
		{
			this.position.X				= position.X;
			this.position.Y				= position.Y;
			this.position.Z				= position.Z;
			this.rotation.X				= rotation.X;
			this.rotation.Y				= rotation.Y;
			this.rotation.Z				= rotation.Z;
			this.scale.X				= scaleFrom;
			this.scale.Y				= scaleFrom;
			this.scale.Z				= 1f;
			// renderColor starts at zero and is first set by Move, so a Draw before the first
			// animated Move uses zero color.
			this.renderColor.X			=0f;
			this.renderColor.Y			=0f;
			this.renderColor.Z			=0f;
			this.renderColor.W			=0f;
			
			this.scaleFrom				= scaleFrom;
			this.scaleTo				= scaleTo;
			this.renderColorFrom.X		= renderColorFrom.X;
			this.renderColorFrom.Y		= renderColorFrom.Y;
			this.renderColorFrom.Z		= renderColorFrom.Z;
			this.renderColorFrom.W		= renderColorFrom.W;
			this.renderColorTo.X		= renderColorTo.X;
			this.renderColorTo.Y		= renderColorTo.Y;
			this.renderColorTo.Z		= renderColorTo.Z;
			this.renderColorTo.W		= renderColorTo.W;
			this.curve					= curve;
			this.waitFrame				= waitFrame;
			this.waitFrameCnt			= 0;
			this.dispFrame				= dispFrame;
			this.dispFrameCnt			= 0;
			this.textureName			= textureName;
			
			CalculateMatrix();
		}
		
		//
		// 移動
		//
		// GameObjectBaseの仮想関数のオーバーライド
		// 終了したらCacheに戻してtrueを返す
		//
		public override bool Move()
		{
			GameCore game = GameCore.GetInstance();
			// Wait frames count up here without animating; with waitFrame 0 this is skipped on the
			// first call.
			if ( waitFrameCnt != waitFrame )
			{
				waitFrameCnt++;
				return false;
			}
			
			// Finishing is checked before animating, so t never reaches 1 before the object goes
			// back to gameObjectCacheEffectSprite; a dispFrame of 0 finishes at once without
			// dividing by zero.
			if ( dispFrameCnt == dispFrame )
			{
				game.gameObjectSet.gameObjectCacheEffectSprite.Cache(this);
				return true;
			}
			
			// With dispFrame 20, t runs 0, 0.05 up to 0.95. Sin eases out (t 0.5 becomes about
			// 0.707), and Cos eases in (t 0.5 becomes about 0.293).
			float t = (float)dispFrameCnt / (float)dispFrame;
			if ( curve == Curve.Sin )
			{
				t = (float)Math.Sin(FMath.Radians(t * 90f));
			}
			else if ( curve == Curve.Cos )
			{
				t = (1f - (float)Math.Cos(FMath.Radians(t * 90f)));
			}
			
			float scale = FMath.Lerp(scaleFrom, scaleTo, t);
			this.scale.X			= scale;
			this.scale.Y			= scale;
			this.scale.Z			= 1f;
			this.renderColor.X		= FMath.Lerp(renderColorFrom.X, renderColorTo.X, t);
			this.renderColor.Y		= FMath.Lerp(renderColorFrom.Y, renderColorTo.Y, t);
			this.renderColor.Z		= FMath.Lerp(renderColorFrom.Z, renderColorTo.Z, t);
			this.renderColor.W		= FMath.Lerp(renderColorFrom.W, renderColorTo.W, t);
			
			dispFrameCnt++;
			
			CalculateMatrix();
			
			return false;
		}
		
		//
		// 描画
		//
		// GameObjectBaseの仮想関数のオーバーライド
		//
		public override void Draw()
		{
			if ( waitFrameCnt != waitFrame )
			{
				return;
			}
			
			GameCore game = GameCore.GetInstance();
			
			float dx1;
			float dx2;
			float dy1;
			float dy2;
			float sx1;
			float sx2;
			float sy1;
			float sy2;

			Texture2D	texture;

			// テクスチャを取得
			texture	= game.assetTexture2D.GetAsset(textureName + ".png");

			// 転送先
			dx1		= position.X - scale.X;
			dx2		= position.X + scale.X;
			dy1		= position.Y - scale.Y;
			dy2		= position.Y + scale.Y;

			// 転送元
			sx1		= 0f;
			sx2		= texture.Width;
			sy1		= 0f;
			sy2		= texture.Height;

			// スプライト描画
			game.effectSprite2D.Begin();
			game.effectSprite2D.Render(EffectSprite2D.BlendMode.Additive, texture, dx1, dy1, dx2, dy2, sx1, sy1, sx2, sy2, renderColor.X, renderColor.Y, renderColor.Z, renderColor.W);
			game.effectSprite2D.End();
		}
		
		//
		// コリジョンチェック
		//
		// GameObjectBaseの仮想関数のオーバーライド
		// 接触していたらtrueを返す
		//
		public override bool CollisionCheck(GameObjectBase gameObject)
		{
			// Effects take no part in collision, so both checks report no contact.
			return false;
		}

		//
		// コリジョン
		//
		// GameObjectBaseの仮想関数のオーバーライド
		// 接触した時の反応を実装
		// 接触していたらtrueを返す
		//
		public override bool Collision(GameObjectBase gameObject)
		{
			return false;
		}

		//
		// ワールド行列計算
		//
		private void CalculateMatrix()
		{
		}
	}
}
