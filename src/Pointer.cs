/*
 * Drives an on-screen cursor with the left analog stick and keeps it inside a clip rectangle.
 * Update moves the cursor on each call and shows it when the stick moves. It hides the cursor
 * after five seconds without movement or a press, and it reports a touch only on the call in which
 * Enter goes down while the cursor is shown. Draw renders the cursor image only while it is shown.
 */
using System;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Input;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Environment;

namespace VelvaDex
{
	public class Pointer
	{
		public Pointer()
		{
		}

		public int x
		{
			get { return _x; }
		}
		public int y
		{
			get { return _y; }
		}

		public bool touch
		{
			get { return _touch; }
		}

		// 更新
		public void Update()
		{
			GameCore gameCore = GameCore.GetInstance();
			int tickCount = System.Environment.TickCount;

			float analogX = gameCore.gamePadData.AnalogLeftX;
			float analogY = gameCore.gamePadData.AnalogLeftY;
			bool touchDown = false;
			bool moved = false;

			// Stick values within 0.05 of centre are ignored as drift.
			if( FMath.Abs( analogX ) > 0.05f || FMath.Abs( analogY ) > 0.05f )
			{
				moved = true;
			}

			if (moved)
			{
				display = true;
				displayLast = tickCount;
			}
			else
			{
				// TickCount is in milliseconds, so the cursor hides 5000 ms after the last
				// movement or press.
				int time = tickCount - displayLast;
				if (time > 5000)
				{
					display = false;
				}
			}

			if (display)
			{
				// A press counts only while the cursor is visible, and it also restarts the hide
				// timer.
				if( (gameCore.gamePadData.ButtonsDown & GamePadButtons.Enter) != 0 )
				{
					touchDown = true;
					displayLast = tickCount;
				}
			}

			// Full tilt moves the cursor 8 pixels per call. The cast truncates, so a tilt of 0.1
			// moves it 0 pixels yet still keeps it shown.
			_x += (int)(analogX * 8.0f);
			_y += (int)(analogY * 8.0f);

			// The cursor stays within clipX1 to clipX2 - 1 and clipY1 to clipY2 - 1.
			if( _x < clipX1 )
			{
				_x = clipX1;
			}
			else if( _x >= clipX2 )
			{
				_x = clipX2 - 1;
			}

			if (_y < clipY1)
			{
				_y = clipY1;
			}
			else if (_y >= clipY2)
			{
				_y = clipY2 - 1;
			}

			if( touchDown )
			{
				_touch = true;
			}
			else
			{
				_touch = false;
			}
		}

		// 描画
		public void Draw()
		{
			GameCore gameCore = GameCore.GetInstance();
			if (!display)
			{
				return;
			}
			Texture2D texture = gameCore.assetTexture2D.GetAsset( "system_pointer.png" );
			gameCore.effectSprite2D.Begin();
			// The 64-pixel image is placed to the left of and below the pointer position, so that
			// position is the image's top-right corner.
			gameCore.effectSprite2D.Render(
				EffectSprite2D.BlendMode.Normal,
				texture,
				_x - 64,
				_y,
				_x,
				_y + 64.0f,
				0.0f, 0.0f,
				texture.Width, texture.Height,
				1.0f, 1.0f, 1.0f, 1.0f );
			gameCore.effectSprite2D.End();
		}

		public void SetClip( int x1, int y1, int x2, int y2 )
		{
			clipX1 = x1;
			clipY1 = y1;
			clipX2 = x2;
			clipY2 = y2;
			// The cursor is recentred; for example, a clip from 0,0 to 960,544 puts it at 480,272.
			_x = (x2 - x1) / 2 + x1;
			_y = (y2 - y1) / 2 + y1;
		}

		private int _x = GameCore.virtualScreenWidth / 2;
		private int _y = GameCore.virtualScreenHeight / 2;
		private bool _touch = false;
		private bool display = false;
		private int displayLast;

		private int clipX1 = 0;
		private int clipX2 = GameCore.virtualScreenWidth;
		private int clipY1 = 0;
		private int clipY2 = GameCore.virtualScreenHeight;
	}
}
