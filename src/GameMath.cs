/*
 * Angle helpers in whole degrees. One turns an x, y vector into a direction; the other turns a
 * drawn direction toward a target by at most 20 degrees per call, using a private helper that
 * measures the gap both ways round the circle.
 */
using System;
using Sce.PlayStation.Core;

namespace VelvaDex
{
	public class GameMath
	{
		public const float Pi = 3.14159265f;
		
		//
		// X、Yから方向を取得する
		//
		public static int GetDirection(float x, float y)
		{
			// A zero vector has no direction and gives -1; Atan2 results below the x-axis come out
			// negative, so (1, -1) gives -45, while axis cases give 0, 90, 180 or 270.
			if ( x == 0f && y == 0f )
			{
				return -1;
			}
			else if ( x == 0f )
			{
				if ( y > 0f )
					return 90;
				else
					return 270;
			}
			else if ( y == 0f )
			{
				if ( x > 0f )
					return 0;
				else
					return 180;
			}
			
			return (int)FMath.Degrees((float)Math.Atan2(y, x));
		}

		//
		// 方向を徐々に寄せる
		//
		public static void DirectionLerp(ref int moveDirection, ref int drawDirection)
		{
			while ( moveDirection < 0 )
				moveDirection = moveDirection + 360;
			while ( moveDirection >= 360 )
				moveDirection = moveDirection - 360;

			int a1;
			int a2;
			int diff;
			GetDirectionDiff(moveDirection, drawDirection, out a1, out a2, out diff);

			// Example: move 30 and draw 300 give a1 90 and a2 270, so draw steps up to 320; a gap
			// of 20 or less snaps straight to move.
			if ( diff > 20 )
			{
				if ( a1 < a2 )
				{
					drawDirection = drawDirection + 20;
					while ( drawDirection >= 360 )
						drawDirection = drawDirection - 360;
				}
				else
				{
					drawDirection = drawDirection - 20;
					while ( drawDirection < 0 )
						drawDirection = drawDirection + 360;
				}
			}
			else
			{
				drawDirection = moveDirection;
			}
		}

		//
		// 方角の差を取得する
		//
		private static void GetDirectionDiff(int moveDirection, int drawDirection, out int a1, out int a2, out int diff)
		{
			if ( moveDirection > drawDirection )
			{
				a1 = moveDirection - drawDirection;
				a2 = 360 - a1;
			}
			else if ( moveDirection < drawDirection )
			{
				a2 = drawDirection - moveDirection;
				a1 = 360 - a2;
			}
			else
			{
				a1 = 0;
				a2 = 0;
			}

			if ( a1 < a2 )
			{
				diff = a1;
			}
			else
			{
				diff = a2;
			}
		}
	}
}
