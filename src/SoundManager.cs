/*
 * Queues sound effects for playback with an optional delay counted in update calls, using a fixed
 * pool of 128 track records. Request moves a record from the cache list into the request list.
 * Each Update either plays a record whose wait has reached zero or counts its wait down, then
 * returns the played records to the cache.
 */
using System.Collections.Generic;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Input;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Environment;
using Sce.PlayStation.Core.Audio;
using Sce.PlayStation.Core.Imaging;

using Debug = System.Diagnostics.Debug;

namespace VelvaDex
{
	public class SoundManager
	{
		public SoundManager()
		{
			for (int i = 0; i < 128; i++)
			{
				Track track = new Track();
				listCache.Add( track );
			}
		}

		// 更新
		public void Update()
		{
			GameCore gameCore = GameCore.GetInstance();

			foreach (Track track in listRequest)
			{
                // A request with wait 2 is counted down on two calls and played on the third;
                // ".wav" is appended to the asset name for the lookup.
                if (track.wait == 0)
				{
					SoundContainer soundContainer = gameCore.assetSound.GetAsset( track.asset + ".wav" );
					soundContainer.player.Play();
					listRemove.Add( track );
				}
				else
				{
					track.wait--;
				}
			}

			// Played records are moved after the loop, since removing from listRequest during
			// foreach would throw.
			if ( listRemove.Count > 0 )
			{
				foreach ( Track track in listRemove )
				{
					listRequest.Remove( track );
					listCache.Add( track );
				}
				listRemove.Clear();
			}
		}

		// サウンド発声リクエスト
		public void Request( string asset, int wait = 0 )
		{
			// Requests are dropped when all 128 records are pending. A request that matches a
			// pending one in both asset and remaining wait is also ignored.
			if( listCache.Count == 0 )
			{
				return;
			}
			foreach( Track track in listRequest )
			{
                if (track.asset == asset && track.wait == wait)
				{
					return;
				}
			}
			Track newTrack = listCache[0];
			newTrack.asset = asset;
            newTrack.wait = wait;
			listRequest.Add( newTrack );
			listCache.Remove( newTrack );
		}

		private class Track
		{
			private string _asset;
			public string asset
			{
				get { return _asset; }
				set { _asset = value; }
			}

			private int _wait;
            public int wait
			{
				get { return _wait; }
                set { _wait = value; }
			}
		}

		private List<Track> listCache = new List<Track>();		// キャッシュ用
		private List<Track> listRequest = new List<Track>();		// リクエスト用
		private List<Track> listRemove = new List<Track>();		// リムーブ用
	}
}
