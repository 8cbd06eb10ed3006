/*
 * Wraps one looping background track. Create picks a music file by number and makes a player, Play
 * starts it looping at full volume, Stop halts it and Dispose releases the player, so Create must
 * run before any of the other calls.
 */
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Input;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Environment;
using Sce.PlayStation.Core.Audio;

namespace VelvaDex
{
	public class Music
	{
		GameCore		gameCore	= GameCore.GetInstance();
		Bgm				bgmMusic	= null;
		BgmPlayer		bgmPlayer	= null;

		public Music()
		{
		}

		public void Create( int musicNo )
		{
			// musicNo indexes this array, so valid numbers are 0 to 6; numbers 1 and 2 share a
			// file, as do 3 and 4.
			string[] musicList = new string[]
			{
				"music0.mp3",	// monopon
				"music1.mp3",	// nobita
				"music1.mp3",	// nobita
				"music2.mp3",	// pope
				"music2.mp3",	// pope
				"music3.mp3",	// bitsin
				"music4.mp3",	// king
			};
			bgmMusic = gameCore.assetBgm.GetAsset( musicList[musicNo] );
			bgmPlayer = bgmMusic.CreatePlayer();
		}

		public void Dispose()
		{
			bgmPlayer.Dispose();
			bgmPlayer = null;
		}

		// 更新
		public void Update()
		{
		}

		public void Play()
		{
			bgmPlayer.Loop = true;
			bgmPlayer.Volume = 1.0f;
			bgmPlayer.Play();
		}

		public void Stop()
		{
			bgmPlayer.Stop();
		}

	}
}
