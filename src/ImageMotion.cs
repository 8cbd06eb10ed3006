/*
 * Plays timed 2D image animations from a fixed pool of 32 track objects. SetTrack takes a free
 * track from the cache list, fills in start and end positions for two corners on screen and in the
 * texture, and moves it to the active list. Update advances every active track once per call and
 * returns finished ones to the cache. Draw renders all active tracks inside one sprite Begin/End
 * pair. A track first counts down its wait, then runs for frame steps, interpolating each corner
 * along the chosen curve and optionally fading and shaking.
 */
using System;
using System.Collections.Generic;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;

namespace VelvaDex
{
	public class ImageMotion
	{
		/// <summary>
		/// Easing used by Track.Lerp for the 0-to-1 progress: Linear keeps it as is, Cos starts
		/// slow and speeds up, and Sin starts fast and slows down.
		/// </summary>
		public enum Curve
		{
			Linear,
			Cos,
			Sin,
		}

		public ImageMotion()
		{
			// 初期化
			listCache.Clear();
			listTrack.Clear();
			listRemove.Clear();
			// The pool is fixed at 32 tracks; once all of them are active, further SetTrack calls
			// are ignored until some tracks finish.
			for (int i = 0; i < 32; i++)
			{
				Track track = new Track();
				listCache.Add( track );
			}
		}

		// 更新
		public void Update()
		{
			// Finished tracks are collected first and moved afterwards, because removing from
			// listTrack while iterating it with foreach would throw.
			listRemove.Clear();
			foreach (Track track in listTrack)
			{
				bool endMove = track.Update();
				if (endMove)
				{
					listRemove.Add( track );
				}
			}
			foreach (Track track in listRemove)
			{
				listTrack.Remove( track );
				listCache.Add( track );
			}
		}

		// 描画
		public void Draw()
		{
			GameCore gameCore = GameCore.GetInstance();

			gameCore.effectSprite2D.Begin();
			foreach (Track track in listTrack)
			{
				track.Draw();
			}
			gameCore.effectSprite2D.End();
		}

		// 動作しているか
		public bool IsMotion()
		{
			// Tracks still counting down their wait count as in motion, even though they draw
			// nothing yet.
			if( listTrack.Count == 0 )
			{
				return false;
			}
			return true;
		}

		// トラックを設定
		public void SetTrack(
			float renderBegin1X,	// 描画範囲1
			float renderBegin1Y,
			float renderBegin2X,	// 描画範囲2
			float renderBegin2Y,
			float renderEnd1X,
			float renderEnd1Y,
			float renderEnd2X,
			float renderEnd2Y,
			float textureBegin1X,	// テクスチャ位置1
			float textureBegin1Y,
			float textureBegin2X,	// テクスチャ位置2
			float textureBegin2Y,
			float textureEnd1X,
			float textureEnd1Y,
			float textureEnd2X,
			float textureEnd2Y,
			Curve curve,	// 変化の仕方
			int wait,		// ウエイト
			int frame,		// フレーム
			bool fade,		// フェードするか
			bool vibration,	// 振動するか
			string texture )	// テクスチャ
		{
			// With no free track the request is dropped silently.
			if (listCache.Count == 0)
			{
				return;
			}
			// Each corner is given as a begin point and an end point. Index 0 is the first corner
			// and index 1 the second, so the drawn rectangle spans corner 1 to corner 2 at the
			// current progress.
			Track track = listCache[0];
			track.renderBegin[0].X = renderBegin1X;
			track.renderBegin[0].Y = renderBegin1Y;
			track.renderBegin[1].X = renderBegin2X;
			track.renderBegin[1].Y = renderBegin2Y;
			track.renderEnd[0].X = renderEnd1X;
			track.renderEnd[0].Y = renderEnd1Y;
			track.renderEnd[1].X = renderEnd2X;
			track.renderEnd[1].Y = renderEnd2Y;
			track.textureBegin[0].X = textureBegin1X;
			track.textureBegin[0].Y = textureBegin1Y;
			track.textureBegin[1].X = textureBegin2X;
			track.textureBegin[1].Y = textureBegin2Y;
			track.textureEnd[0].X = textureEnd1X;
			track.textureEnd[0].Y = textureEnd1Y;
			track.textureEnd[1].X = textureEnd2X;
			track.textureEnd[1].Y = textureEnd2Y;
			track.curve = curve;
			track.wait = wait;
			track.frame = frame;
			// frameCnt is reset so that a reused track starts from its begin values.
			track.frameCnt = 0;
			track.fade = fade;
			track.vibration = vibration;
			track.texture = texture;

			listCache.Remove( track );
			listTrack.Add( track );
		}

		private class Track
		{
			public Vector4 renderColor = new Vector4( 1.0f, 1.0f, 1.0f, 1.0f );
			public Vector2[] renderBegin = new Vector2[2];	// 描画範囲
			public Vector2[] renderEnd = new Vector2[2];
			public Vector2[] textureBegin = new Vector2[2];	// テクスチャ位置
			public Vector2[] textureEnd = new Vector2[2];
			public Curve curve;			// 変化の仕方
			public int wait;				// ウエイト
			public int frame;			// フレーム
			public int frameCnt;			// フレームカウンタ
			public bool fade;					// フェードするか
			public bool vibration;				// 振動するか
			public string texture;				// テクスチャ

			public Track()
			{
				for (int i = 0; i < 2; i++)
				{
					renderBegin[i] = new Vector2( 0.0f, 0.0f );
					renderEnd[i] = new Vector2( 0.0f, 0.0f );
					textureBegin[i] = new Vector2( 0.0f, 0.0f );
					textureEnd[i] = new Vector2( 0.0f, 0.0f );
				}
			}

			// ムーブの更新
			public bool Update()
			{
				// For example, with wait 3 and frame 10, three calls count the wait down, ten
				// calls raise frameCnt from 0 to 10, and the fourteenth call returns true so the
				// owner frees the track.
				if( wait > 0 )
				{
					wait--;
					return false;
				}
				if( frameCnt == frame )
				{
					return true;
				}
				frameCnt++;
				return false;
			}

			// 描画
			public void Draw()
			{
				// ウエイト中は描画しない
				if (wait > 0)
				{
					return;
				}
				// Each corner is interpolated separately, so the rectangle can both move and
				// resize between its begin and end shapes.
				int renderBeginX = LerpRenderX( 0 );
				int renderBeginY = LerpRenderY( 0 );
				int renderEndX = LerpRenderX( 1 );
				int renderEndY = LerpRenderY( 1 );
				int textureBeginX = LerpTextureX( 0 );
				int textureBeginY = LerpTextureY( 0 );
				int textureEndX = LerpTextureX( 1 );
				int textureEndY = LerpTextureY( 1 );
				int renderWidth = (renderEndX - renderBeginX);
				int renderHeight = (renderEndY - renderBeginY);
				int textureWidth = (textureEndX - textureBeginX);
				int textureHeight = (textureEndY - textureBeginY);
				if (fade)
				{
					// Fading always uses the Sin curve, whatever the track's curve is. Alpha is 1
					// at the start and 0 at the last frame and falls fastest early; halfway it is
					// 1 - sin 45° ≈ 0.29.
					renderColor.W = Lerp( 1.0f, 0.0f, Curve.Sin );
				}
				else
				{
					renderColor.W = 1.0f;
				}

				// 揺れの計算
				int offset;
				if (vibration)
				{
					// Shake amplitude falls linearly from 50 pixels to 0 over the motion; the
					// offset moves the image sideways.
					float offsetMax = 1.0f - (float)frameCnt / (float)frame;
					offsetMax *= 50.0f;	// 最大ブレ
					// The wave angle works out to frameCnt/6 degrees. For example, at frameCnt 30
					// with frame 60 the amplitude is 25, the angle 5° and the sine about 0.087, so
					// the offset is (int)2.18 = 2 pixels.
					float offsetWave = ((float)frameCnt / 3.0f);
					offsetWave = (float)Math.Sin( offsetWave * 90.0f * FMath.DegToRad / 180.0f );
					offset = (int)(offsetWave * offsetMax);
				}
				else
				{
					offset = 0;
				}

				GameCore gameCore = GameCore.GetInstance();
				// The texture is looked up by name, with ".png" appended, on every draw.
				Texture2D texture2D = gameCore.assetTexture2D.GetAsset( texture + ".png" );
				// The shake offset is added only to the horizontal screen edges; the texture
				// coordinates are unchanged.
				gameCore.effectSprite2D.Render(
					EffectSprite2D.BlendMode.Normal,
					texture2D,
					renderBeginX + offset,
					renderBeginY,
					renderEndX + offset,
					renderEndY,
					textureBeginX,
					textureBeginY,
					textureEndX,
					textureEndY,
					renderColor.X, renderColor.Y, renderColor.Z, renderColor.W );
			}

			// 描画範囲を補間して返す
			private int LerpRenderX(int index)
			{
				// The float result is truncated toward zero, so positions snap to whole pixels.
				return (int)Lerp( renderBegin[index].X, renderEnd[index].X, curve );
			}
			private int LerpRenderY(int index)
			{
				return (int)Lerp( renderBegin[index].Y, renderEnd[index].Y, curve );
			}

			// テクスチャ位置を補完して返す
			private int LerpTextureX(int index)
			{
				return (int)Lerp( textureBegin[index].X, textureEnd[index].X, curve );
			}
			private int LerpTextureY(int index)
			{
				return (int)Lerp( textureBegin[index].Y, textureEnd[index].Y, curve );
			}


			// 補完
			private float Lerp( float begin, float end, Curve curve )
			{
				// m is the progress, from 0 at frameCnt 0 to 1 when frameCnt equals frame.
				float m = (float)frameCnt / (float)frame;
				float rad;
				switch( curve )
				{
					case Curve.Linear:
						break;

					// At m 0.5 this gives 1 - cos 45° ≈ 0.29, so the motion starts slowly.
					case Curve.Cos:
						rad = m * 90.0f;
						m = 1.0f - (float)Math.Cos( rad * FMath.DegToRad );
						break;

					// At m 0.5 this gives sin 45° ≈ 0.71, so the motion starts quickly and slows
					// near the end.
					case Curve.Sin:
						rad = m * 90.0f;
						m = (float)Math.Sin( rad * FMath.DegToRad );
						break;
				}
				// Example: begin 100 and end 300 with Linear at m 0.25 give 150.
				float result = (end - begin) * m + begin;
				return result;
			}

		}

		/// <summary>
		/// Free tracks; SetTrack always takes the one at index 0.
		/// </summary>
		private List<Track> listCache = new List<Track>();		// キャッシュ用
		/// <summary>
		/// Active tracks, updated and drawn in insertion order.
		/// </summary>
		private List<Track> listTrack = new List<Track>();		// トラック用
		private List<Track> listRemove = new List<Track>();		// リムーブ用
	}
}
