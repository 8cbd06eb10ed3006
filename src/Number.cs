/*
 * Holds a target number and a displayed value that moves toward it. Set starts a 30-update linear
 * move from whatever is shown now, Update advances it one step, and Flush jumps straight to the
 * target. Because this is a struct, a copy moves on its own.
 */
using Sce.PlayStation.Core;

namespace VelvaDex
{
	public struct Number
	{
		private int	frame;
		private int frameCnt;
		private int number;
		private int numberDisp;
		private int numberBegin;
		private int numberEnd;

		public void Initialize()
		{
			frame = 0;
			frameCnt = 0;
			number = 0;
			numberDisp = 0;

			numberBegin = 0;
			numberEnd = 0;
		}

		public void Update()
		{
			if (this.frameCnt < this.frame)
			{
				this.frameCnt++;
				// For example, with 0 displayed and Set(300), the display reads 150 after 15
				// updates, and on update 30 it is exactly 300 and the move stops.
				if (this.frameCnt == this.frame)
				{
					this.numberDisp = this.number;
					this.frame = 0;
					this.frameCnt = 0;
				}
				else
				{
					float m = (float)this.frameCnt / (float)this.frame;
					this.numberDisp = (int)FMath.Lerp( this.numberBegin, this.numberEnd, m );
				}
			}
		}

		public void Flush()
		{
			this.frame = 0;
			this.frameCnt = 0;
			this.numberDisp = this.number;
		}

		public void Set( int number )
		{
			this.frame = 30;
			this.frameCnt = 0;
			this.number = number;

			this.numberBegin = this.numberDisp;
			this.numberEnd = number;
		}

		public int Get()
		{
			return this.number;
		}

		public int GetDisp()
		{
			return this.numberDisp;
		}
	}
}
